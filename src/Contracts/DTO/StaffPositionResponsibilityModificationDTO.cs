/*
 * Carries a request naming responsibilities to add to and remove from one staff position.
 */
using System;

namespace OrgStructure.Contracts.DTO
{
    public record StaffPositionResponsibilityModificationDTO
    {
        public Guid StaffPositionId { get; init; }
        /// <summary>
        /// Both lists start as empty arrays when a caller does not set them.
        /// </summary>
        public string[] ResponsibilitiesToAdd { get; init; } = Array.Empty<string>();
        public string[] ResponsibilitiesToRemove { get; init; } = Array.Empty<string>();
    }
}
