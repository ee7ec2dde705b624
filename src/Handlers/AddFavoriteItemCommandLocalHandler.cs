/*
 * Returns the loaded organization with the request's favorite appended, unless a favorite with the
 * same person, org unit and favorite person is already there; nothing is saved here.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.Commands.Favorites;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;

namespace OrgStructure.Handlers;

internal class AddFavoriteItemCommandLocalHandler(IOrgStructureExecutor executor) : CommandLocalHandler<AddFavoriteItemCommandApiDto>
{
    private IOrgStructureExecutor _executor = executor;

    #region Methods

    public override async Task<OrganizationDTO> ExecuteAsync(AddFavoriteItemCommandApiDto request, CancellationToken ct)
    {
        var org = await _executor.LoadOrganization(ct: CancellationToken.None);
        
        var favorites = org.Favorites.ToList();
        var favoriteItem = request.FavoriteItem;
        // A match needs all three ids to be equal. For example, an existing (P1, U1, P2) and a
        // request of (P1, U1, P2) leave org unchanged, while (P1, U1, P3) is appended.
        if (favorites
            .Where(x =>  x.PersonId ==  favoriteItem.PersonId)
            .Where(x => x.FavoriteOrgUnitId == favoriteItem.FavoriteOrgUnitId)
            .Where(x => x.FavoritePersonId == favoriteItem.FavoritePersonId)
            .FirstOrDefault() == null)
            org = org with { Favorites = [.. org.Favorites, favoriteItem] };
        
        return org;
    }

    #endregion
}
