/*
 * Request that carries only the id of the substitution to remove.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;

    public class RemoveSubstitutionDTO
    {
        public Guid SubstitutionId { get; set; }
    }
}
