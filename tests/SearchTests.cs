/*
 * Tests the searches over org units, people and org groups of the sample structure, and the
 * composition of a group. Each test builds a service provider, starts its cache and queries the
 * loaded Current structure. The provider is kept in a field so that Dispose releases it after the
 * test. The searchView flag turns EnableSearchView on or off, and the tests without it check blank
 * terms, scanning in memory and paging by Skip and Count.
 */
using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Model;
using OrgStructure.Model.OrgGroups;
using OrgStructure.Search;

namespace OrgStructure.Tests;

public class SearchTests : IDisposable
{
    /// <summary>
    /// Null until Start or a test assigns it, so Dispose has to tolerate a test that never built a
    /// provider.
    /// </summary>
    private ServiceProvider _services;

    public void Dispose() => _services?.Dispose();

    /// <summary>
    /// Awaits cache.Start before reading Current, so every test gets a loaded structure.
    /// </summary>
    private async Task<IOrgStructure> Start(bool searchView = true)
    {
        // With searchView false the builder callback is null, so no search view is configured.
        _services = Sample.Services(searchView ? b => b.EnableSearchView() : null);
        var cache = _services.Cache();
        await cache.Start();
        return cache.Current;
    }

    [Theory]
    [InlineData("101", 3)]
    [InlineData("ДИТ", 2)]
    public async Task OrgUnits_Search_finds_a_unit_by_number_or_short_name(string term, int unit)
    {
        var org = await Start();

        var found = await org.OrgUnits.Search(term);

        // Only the first result is checked, so other matches may follow it.
        Assert.Equal(Sample.Unit(unit), found.First().Id);
    }

    [Theory]
    [InlineData("Сидорова", 3)]
    [InlineData("главный бухгалтер", 5)]
    public async Task People_Search_finds_a_person_by_last_name_or_post(string term, int person)
    {
        var org = await Start();

        var found = await org.People.Search(term);

        // Assert.Single also fails if the term matches more than one person.
        Assert.Equal(Sample.Person(person), Assert.Single(found).Id);
    }

    [Fact]
    public async Task OrgGroups_Search_finds_a_group_by_a_term()
    {
        var org = await Start();

        var found = await org.OrgGroups.Search(new SearchOrgGroupsRequest { Term = "разраб", Count = 10 });

        Assert.Equal("Разработчики", Assert.Single(found).Name);
    }

    [Fact]
    public async Task A_unit_with_no_organization_above_it_in_a_holding_is_indexed()
    {
        var path = Sample.Edited(Sample.Holding);
        // The structure comes from the edited holding file, with the search view enabled on top.
        _services = Sample.Services(b => b.LoadFromFile(path).EnableSearchView());
        await _services.Cache().Start();

        Assert.Equal(Sample.Unit(3), (await _services.Cache().Current.OrgUnits.Search("разработки")).First().Id);
        File.Delete(path);
    }

    [Fact]
    public async Task A_blank_term_finds_nothing()
    {
        var org = await Start(searchView: false);

        // A term of a single space gives an empty result from all three searches.
        Assert.Empty(await org.OrgUnits.Search(" "));
        Assert.Empty(await org.People.Search(" "));
        Assert.Empty(await org.OrgGroups.Search(new SearchOrgGroupsRequest { Term = " ", Count = 10 }));
    }

    [Fact]
    public async Task GetComposition_returns_the_people_and_appointments_of_the_group_components()
    {
        var org = await Start();
        var group = org.OrgGroups.Single();

        var composition = await org.OrgGroups.GetComposition(group.Components, default);

        // Employees: holders of a programmer post; Appointments: those of the unit ОР (the ended a-6 is not in the structure).
        Assert.Equal([Sample.Person(4)], composition.People.Keys);
        // Order() keeps the check independent of the order of the dictionary keys.
        Assert.Equal([Sample.Appointment(3), Sample.Appointment(4)], composition.Appointments.Keys.Order());
        Assert.Empty(composition.OrgUnits);
    }

    [Fact]
    public async Task Without_the_view_People_Search_scans_in_memory()
    {
        var org = await Start(searchView: false);

        var found = await org.People.Search("Петров");

        Assert.Equal(Sample.Person(2), Assert.Single(found).Id);
    }

    [Fact]
    public async Task Without_the_view_OrgGroups_Search_pages_by_skip_and_count()
    {
        var org = await Start(searchView: false);

        Assert.Single(await org.OrgGroups.Search(new SearchOrgGroupsRequest { Term = "разраб", Count = 1 }));
        // One match fills the first page of size 1, and skipping it leaves nothing, so exactly one
        // group matches the term.
        Assert.Empty(await org.OrgGroups.Search(new SearchOrgGroupsRequest { Term = "разраб", Skip = 1, Count = 1 }));
    }
}
