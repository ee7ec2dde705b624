/*
 * Fixes the two relation type ids treated as vacation roles, and tests a given id against them.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public static class VacationRoleTypes
    {
        public static readonly Guid Responsible = new("85fc63d3-88b1-43fa-a81a-2f970e270f8d");
        public static readonly Guid Curator = new("c0543d15-318f-46e8-89ea-a7a447533f6f");

        /// <summary>
        /// Only these two ids match, so any other id returns false, Guid.Empty included.
        /// </summary>
        public static bool Contains(Guid relationTypeId) =>
            relationTypeId == Responsible || relationTypeId == Curator;
    }
}
