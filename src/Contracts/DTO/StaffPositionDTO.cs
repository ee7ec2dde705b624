/*
 * Describes one staff position inside the org unit given by OrgUnitId, with manager and chief
 * flags kept as independent booleans.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using Model;

    /// <summary>
    /// Responsibilities has no default and may be null.
    /// </summary>
    public class StaffPositionDTO
    {
        public Guid Id { get; set; }

        public string ExternalId { get; set; }

        public string PostName { get; set; }

        public string ShortPostName { get; set; }

        public StaffPositionType Type { get; set; }

        public string Category { get; set; }

        public Guid OrgUnitId { get; set; }

        public bool IsManager { get; set; }

        /// <summary>
        /// Nothing here ties IsChief to the owning unit's ChiefStaffPositionId, so the two are set
        /// separately.
        /// </summary>
        public bool IsChief { get; set; }
        
        public string[] Responsibilities { get; set; }
    }
}
