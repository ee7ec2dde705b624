/*
 * Write request for one org unit: the role compositions to store, plus an optional relation to
 * remove.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public sealed class VacationRoleWriteDTO
    {
        public Guid OrgUnitId { get; init; }
        public VacationRoleCompositionDTO[] Roles { get; init; } = Array.Empty<VacationRoleCompositionDTO>();
        /// <summary>
        /// Both removal ids are nullable, so either can be left unset independently.
        /// </summary>
        public Guid? RelationIdToRemove { get; init; }
        public Guid? RelationTypeIdToRemove { get; init; }
    }
}
