/*
 * Wraps one favorite DTO and resolves the owner, the favorite person and the favorite org unit
 * through IOrgStructure. Each is resolved lazily on first access and then cached, so it uses
 * whatever collections exist at that moment.
 */
using OrgStructure.Contracts.DTO;

namespace OrgStructure.Model;

public sealed class FavoriteItem : IHaveId
{
	private readonly FavoriteItemDTO _record;
	private readonly Lazy<OrgUnit?> _favoriteOrgUnit;
	private readonly Lazy<Person?> _favoritePerson;
	private readonly Lazy<Person?> _person;
	public IOrgStructure OrgStructure { get; }

	public Person? FavoritePerson => _favoritePerson.Value;

	public Person? Person => _person.Value;

	public OrgUnit? FavoriteOrgUnit => _favoriteOrgUnit.Value;
	public Guid Id => _record.Id;

	internal FavoriteItem(FavoriteItemDTO record, IOrgStructure orgStructure)
	{
		_record = record;
		OrgStructure = orgStructure;

		// GetOrDefault lets a missing favorite person or org unit come back as null.
		_favoritePerson = new Lazy<Person?>(() => OrgStructure.People.GetOrDefault(_record.FavoritePersonId));
		// The owner uses Get, unlike the two favorite lookups.
		_person = new Lazy<Person?>(() => OrgStructure.People.Get(_record.PersonId));
		_favoriteOrgUnit = new Lazy<OrgUnit?>(() => OrgStructure.OrgUnits.GetOrDefault(_record.FavoriteOrgUnitId));
	}
}
