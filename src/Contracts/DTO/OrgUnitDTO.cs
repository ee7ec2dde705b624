/*
 * Holds one org unit as plain settable properties with no logic. The unit links upward through an
 * optional parent Id and to its chief through a staff position Id.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;
    using Model;

    /// <summary>
    /// WorkSchedules starts as an empty array so schedules can be enumerated without a null check.
    /// </summary>
    public class OrgUnitDTO
    {
        public Guid Id { get; set; }

        public string ExternalId { get; set; }

        public string Name { get; set; }

        public string ShortName { get; set; }

        public string DisplayName { get; set; }

        public string Number { get; set; }

        public string Description { get; set; }

        public OrgUnitLevel Level { get; set; }

        public string Type { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// This is null when the unit has no parent.
        /// </summary>
        public Guid? ParentOrgUnitId { get; set; }

        /// <summary>
        /// Unlike ParentOrgUnitId, this is not nullable, so an unset value reads as the default
        /// Guid rather than null.
        /// </summary>
        public Guid ChiefStaffPositionId { get; set; }

        public WorkScheduleDTO[] WorkSchedules { get; set; }

        public OrgUnitDTO()
        {
            WorkSchedules = Array.Empty<WorkScheduleDTO>();
        }
    }
}
