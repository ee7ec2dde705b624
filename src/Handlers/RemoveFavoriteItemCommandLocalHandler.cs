/*
 * Removes one favorite entry that matches the requested owner person, favorite org unit and
 * favorite person. If no entry matches, the loaded organization is returned unchanged.
 */
using OrgStructure.Contracts.Commands.Favorites;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Handlers
{
    internal class RemoveFavoriteItemCommandLocalHandler : CommandLocalHandler<RemoveFavoriteItemCommandApiDto>
    {
        private IOrgStructureExecutor _executor;

        public RemoveFavoriteItemCommandLocalHandler(IOrgStructureExecutor executor)
        {
            _executor = executor;
        }
        
        public override async Task<OrganizationDTO> ExecuteAsync(RemoveFavoriteItemCommandApiDto request, CancellationToken ct)
        {
            var org = await _executor.LoadOrganization();

            var favorites = org.Favorites.ToList();
            var dto = request.FavoriteItem;
            
            // All three ids must match at once, so an entry for the same owner but a different
            // target is kept. When several entries match, only the first is removed.
            var favorite = favorites
                .Where(x => x.PersonId == dto.PersonId)
                .Where(x => x.FavoriteOrgUnitId == dto.FavoriteOrgUnitId)
                .Where(x => x.FavoritePersonId == dto.FavoritePersonId)
                .FirstOrDefault();
            if (favorite is not null)
            {
                favorites.Remove(favorite);
                org = org with { Favorites = favorites.ToArray() };
            }

            return org;
        }
    }
}
