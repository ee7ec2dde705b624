/*
 * Data shapes for role membership: each composition pairs one relation type id with the people
 * assigned under it.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public sealed class VacationRoleCompositionDTO
    {
        public Guid RelationTypeId { get; init; }
        /// <summary>
        /// Starts as an empty array when unset, so unset means no members rather than null.
        /// </summary>
        public VacationRoleMemberDTO[] Members { get; init; } = Array.Empty<VacationRoleMemberDTO>();
    }

    public sealed class VacationRoleMemberDTO
    {
        public Guid PersonId { get; init; }
        public string? Properties { get; init; }
    }
}
