/*
 * Links a staff position to a subordinate id. SubordinateType tells which kind of item that id
 * refers to.
 */
namespace OrgStructure.Contracts
{
    using System;

    public class SubordinationDTO
    {
        public Guid Id { get; set; }

        public Guid StaffPositionId { get; set; }

        public Guid SubordinateId { get; set; }

        public SubordinateType SubordinateType { get; set; }
    }
}
