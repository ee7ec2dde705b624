// Example: given a JSON path, loads the organization in file mode; given a URL, connects to the
// org-structure service. Prints a few answers, runs one search and one command.
using Microsoft.Extensions.DependencyInjection;
using OrgStructure;
using OrgStructure.Extensions;
using OrgStructure.Model.Extensions;
using OrgStructure.Search;

var target = args.Length > 0 ? args[0] : "src/Sample/organization.json";
// True only for an absolute URI whose scheme starts with "http", so http and https both count;
// anything else is treated as a file path.
var isUrl = Uri.TryCreate(target, UriKind.Absolute, out var host) && host.Scheme.StartsWith("http");

var services = new ServiceCollection().AddLogging();
services.AddOrgStructureApi(b =>
{
    if (isUrl) b.ConnectToHost(host); else b.LoadFromFile(target);
    b.EnableSearchView();
});
using var provider = services.BuildServiceProvider();
var cache = provider.GetRequiredService<OrganizationClientCache>();
// Awaiting Start loads and publishes the first organization here, so reading Current below does
// not fall back to a blocking load.
await cache.Start();

var org = cache.Current;
// First throws if no person has a main appointment in a unit that has a parent; the ?. only covers
// a missing MainAppointment.
var person = org.People.First(x => x.MainAppointment?.StaffPosition.OrgUnit.ParentOrgUnit != null);
var position = person.MainAppointment.StaffPosition;
var unit = position.OrgUnit;
Console.WriteLine($"{person.GetFullName()}: {position.PostName}, {unit.Name}");
Console.WriteLine($"  parent unit: {unit.ParentOrgUnit.Name}, unit chief: {unit.Chief?.Appointment?.Person.GetLastNameWithInitials()}");

var found = await org.People.Search(person.LastName);
Console.WriteLine($"search \"{person.LastName}\": {string.Join(", ", found.Select(x => x.GetLastNameWithInitials()))}");

var other = org.People.First(x => x.Id != person.Id);
await person.AddToFavorite(other);
// Current is read again, since a refresh publishes a new structure and org still holds the one
// taken before the command.
var favorites = cache.Current.People[person.Id].FavoritePeople;
Console.WriteLine($"favourites of {person.LastName} after AddToFavorite: {string.Join(", ", favorites.Select(x => x.LastName))}");

// The lite API takes the service address, so it runs only when a URL was given.
if (isUrl)
{
    var lite = new OrgStructure.Lite.OrgStructureLiteApi(target);
    var litePerson = await lite.GetPersonById(person.Id);
    Console.WriteLine($"lite API, person by id: {litePerson?.GetFullName()}");
}
