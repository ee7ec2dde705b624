/*
 * Copies each person's favourite people and org units from the DTO bundle onto that person in the
 * model. Entries are grouped by owner id, and each person in org.People picks up their own group.
 * Every target id is resolved through GetOrDefault against the model's people and org units, so
 * those collections must already be filled.
 */
namespace OrgStructure.Builders;

using OrgStructure.Contracts.DTO;

internal class FavouriteBuilder
{
    public void Build(Model.OrgStructure org, OrganizationDTO bundle)
    {
        // A null Favorites collection leaves every person's favourites unchanged.
        if (bundle.Favorites == null)
        {
            return;
        }

        // The lookup holds any number of entries per owner.
        var favourites = bundle.Favorites.ToLookup(x => x.PersonId);
        foreach (var person in org.People)
        {
            // Lookup groups whose PersonId matches no person in org.People are never read.
            if (favourites.Contains(person.Id) == false)
            {
                continue;
            }

            var currentFavourites = favourites[person.Id];
            var internalFavouritePeople = person.InternalFavoritePeople;
            var internalFavouriteOrgUnits = person.InternalFavoriteOrgUnits;
            foreach (var favourite in currentFavourites)
            {
                // The person id wins: an entry with both ids set adds only the person, and one
                // with neither adds nothing.
                if (favourite.FavoritePersonId != null)
                {
                    var favouritePerson = org.People.GetOrDefault(favourite.FavoritePersonId.Value);
                    // GetOrDefault gives null for an unknown id, so the entry is skipped rather
                    // than failing.
                    if (favouritePerson != null)
                    {
                        internalFavouritePeople.Add(favouritePerson);
                    }
                }
                else if (favourite.FavoriteOrgUnitId != null)
                {
                    var favouriteOrgUnit = org.OrgUnits.GetOrDefault(favourite.FavoriteOrgUnitId.Value);
                    // An unknown org unit id is skipped, as in the person branch.
                    if (favouriteOrgUnit != null)
                    {
                        internalFavouriteOrgUnits.Add(favouriteOrgUnit);
                    }
                }
            }
        }
    }
}
