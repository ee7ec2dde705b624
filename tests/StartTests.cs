using Newtonsoft.Json.Linq;
using OrgStructure.Model;

namespace OrgStructure.Tests;

public class StartTests
{
    [Fact]
    public async Task LoadFromFile_Current_answers_with_the_structure()
    {
        using var services = Sample.Services();
        var cache = services.Cache();
        await cache.Start();

        var person = cache.Current.People[Sample.Person(2)];
        var position = person.MainAppointment!.StaffPosition;
        Assert.Equal("Директор департамента", position.PostName);
        Assert.Equal("ДИТ", position.OrgUnit.ShortName);
        Assert.Equal(Sample.Unit(1), position.OrgUnit.ParentOrgUnit!.Id);
        Assert.Equal(Sample.Position(1), position.OrgUnit.ParentOrgUnit.Chief!.Id);
        // The cached person must carry the same last name as the loaded raw organization.
        Assert.Equal(cache.Organization.Persons.Single(x => x.Id == person.Id).LastName, person.LastName);
    }

    [Fact]
    public async Task A_favourite_of_an_unknown_person_or_unit_is_skipped()
    {
        // Both favourites point at random ids that are not in the sample. Loading must skip them
        // and keep the existing favourites.
        var path = Sample.Edited(json =>
        {
            ((JArray)json["Favorites"]).Add(JObject.FromObject(new { Id = Guid.NewGuid(), PersonId = Sample.Person(1), FavoritePersonId = Guid.NewGuid() }));
            ((JArray)json["Favorites"]).Add(JObject.FromObject(new { Id = Guid.NewGuid(), PersonId = Sample.Person(1), FavoriteOrgUnitId = Guid.NewGuid() }));
        });
        using var services = Sample.Services(b => b.LoadFromFile(path));

        await services.Cache().Start();

        var ivanov = services.Cache().Current.People[Sample.Person(1)];
        // Only the favourites that were already in the sample remain.
        Assert.Equal([Sample.Person(2)], ivanov.FavoritePeople.Select(x => x.Id));
        Assert.Equal([Sample.Unit(3)], ivanov.FavoriteOrgUnits.Select(x => x.Id));
        File.Delete(path);
    }
}
