/*
 * Relations to add and relation ids to remove, sent together as one change.
 */
namespace OrgStructure.Contracts.DTO
{
    using System;

    public class RelationModificationDTO
    {
        /// <summary>
        /// Both lists start empty. A caller who sets only one therefore sends an empty array for
        /// the other, not null.
        /// </summary>
        public RelationModificationDTO()
        {
            RelationsToAdd = Array.Empty<RelationDTO>();
            RelationsIdsToRemove = Array.Empty<Guid>();
        }

        public RelationDTO[] RelationsToAdd { get; set; }

        public Guid[] RelationsIdsToRemove { get; set; }
    }
}
