/*
 * Wraps one favorite item DTO as an add command; the parameterless constructor uses a
 * default-constructed FavoriteItemDTO instead.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Favorites;

internal class AddFavoriteItemCommandApiDto(FavoriteItemDTO favoriteItem) : CommandApiDto
{
    public FavoriteItemDTO FavoriteItem { get; } = favoriteItem;

    public AddFavoriteItemCommandApiDto() : this(new FavoriteItemDTO()) { }
}
