/*
 * Wraps one favorite item DTO as a remove command; the parameterless constructor uses a
 * default-constructed FavoriteItemDTO, just as the add command does.
 */
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Contracts.Commands.Favorites;

internal class RemoveFavoriteItemCommandApiDto(FavoriteItemDTO favoriteItem) : CommandApiDto
{
    public FavoriteItemDTO FavoriteItem  { get; } = favoriteItem;

    public RemoveFavoriteItemCommandApiDto() : this(new FavoriteItemDTO()) { }
}
