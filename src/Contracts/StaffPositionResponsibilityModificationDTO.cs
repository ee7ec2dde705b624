/*
 * Responsibility names to add to, and remove from, one staff position. Neither array has a
 * default, so either may be null.
 */
namespace OrgStructure.Contracts
{
    using System;

    public class StaffPositionResponsibilityModificationDTO
    {
        public Guid StaffPositionId { get; set; }
        
        public string[] ResponsibilitiesToAdd { get; set; }
        
        public string[] ResponsibilitiesToRemove { get; set; }
    }
}
