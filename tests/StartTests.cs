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
        Assert.Equal(cache.Organization.Persons.Single(x => x.Id == person.Id).LastName, person.LastName);
    }
}
