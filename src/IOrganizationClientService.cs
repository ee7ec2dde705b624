/*
 * Asynchronous client contract for loading an organization and sending changes to it, covering
 * bulk updates, substitutions, favorites, relations and relation types.
 */
using OrgStructure.Contracts;
using System;
using System.Threading.Tasks;

namespace OrgStructure {
    public interface IOrganizationClientService {
        /// <summary>
        /// versionTime is nullable, so a caller can ask for a load without naming a version.
        /// </summary>
        Task<OrganizationDTO> LoadOrganization(DateTime? versionTime);
        Task Update(OrganizationModificationDTO bundle);

        /// <summary>
        /// Creating a substitution is the only call that returns an identifier, a Guid.
        /// </summary>
        Task<Guid> CreateSubstitution(NewSubstitutionDTO substitution);
        Task RemoveSubstitution(RemoveSubstitutionDTO dto);

        Task AddFavoriteItem(FavoriteItemDTO dto);
        Task RemoveFavoriteItem(FavoriteItemDTO dto);

        Task UpdateRelations(RelationModificationDTO dto);
        /// <summary>
        /// Adding and removing relation types report their outcome as a bool, while the other
        /// changes return a plain Task.
        /// </summary>
        Task<bool> AddRelationType(RelationTypeDTO dto);
        Task<bool> RemoveRelationType(RelationTypeDTO dto);
    }
}
