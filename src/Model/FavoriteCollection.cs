/*
 * Builds favorite items from DTO records through the base collection and answers per-person
 * lookups. The person-to-favorites map is built only on the first lookup and then reused.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class FavoriteCollection : BaseCollection<FavoriteItem, FavoriteItemDTO>
{
	private readonly Lazy<Dictionary<Guid, List<FavoriteItem>>> _favoritesByPersonId;

	public FavoriteCollection(IReadOnlyList<FavoriteItemDTO> records, IOrgStructure orgStructure)
		: base(records, orgStructure,
			record => new FavoriteItem(record, orgStructure), record => record.Id)
	{
		_favoritesByPersonId = new(BuildFavoritesByPersonMap);
	}

	public IReadOnlyCollection<FavoriteItem> GetFavoritesForPerson(Guid personId)
	{
		// An unknown person gets an empty array, never null. A known person gets the cached list
		// itself.
		return _favoritesByPersonId.Value.TryGetValue(personId, out var items)
			? items
			: Array.Empty<FavoriteItem>();
	}

	private Dictionary<Guid, List<FavoriteItem>> BuildFavoritesByPersonMap()
	{
		// Records that fail IsValidRecord are left out. The null-forgiving Get assumes every valid
		// record resolves by id.
		return Records
			.Where(IsValidRecord)
			.GroupBy(x => x.PersonId)
			.ToDictionary(g => g.Key, g => g.Select(x => Get(x.Id)!).ToList());
	}
}
