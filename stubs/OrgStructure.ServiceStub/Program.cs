// Stand-in for the org-structure web service: state in memory, loaded from the JSON file named by the first
// argument and changed for real by the library's own command handlers. Serves the api/OrganizationClientService
// routes, the lite/api routes and the refresh hub that announces each change.
//   dotnet run --project stubs/OrgStructure.ServiceStub -- src/Sample/organization.json --urls http://127.0.0.1:5080
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using OrgStructure;
using OrgStructure.Contracts.Commands;
using OrgStructure.Contracts.Commands.DigitalSignatures;
using OrgStructure.Contracts.Commands.Facsimiles;
using OrgStructure.Contracts.Commands.Favorites;
using OrgStructure.Contracts.Commands.OrgGroups;
using OrgStructure.Contracts.Commands.Procurations;
using OrgStructure.Contracts.Commands.RelationTypes;
using OrgStructure.Contracts.Commands.Substitutions;
using OrgStructure.Contracts.DTO;
using OrgStructure.Contracts.OrgGroups;
using OrgStructure.Extensions;
using OrgStructure.Model;
using OrgStructure.Model.Extensions;
using OrgStructure.SignalR;

// The file path is kept away from the configuration parser, which would read "/path" as a switch.
var builder = WebApplication.CreateBuilder(args.Skip(1).ToArray());
builder.Services.AddOrgStructureApi(b => b.LoadFromFile(args[0]));
builder.Services.AddSignalR();
var app = builder.Build();
var cache = app.Services.GetRequiredService<OrganizationClientCache>();
await cache.Start();

var api = app.MapGroup("api/OrganizationClientService");
api.MapGet("LoadOrganization", () => Json(cache.Organization));
Command<NewSubstitutionsDTO>("CreateSubstitutions", x => new CreateSubstitutionsCommandApiDto(x.Substitutions));
Command<RemoveSubstitutionsDTO>("RemoveSubstitutions", x => new RemoveSubstitutionsCommandApiDto([.. x.Substitutions]));
Command<RelationTypeDTO>("CreateRelationType", x => new CreateRelationTypeCommandApiDto(x));
Command<RelationModificationDTO>("UpdateRelations", x => new UpdateRelationsCommandApiDto(x));
Command<FavoriteItemDTO>("AddFavoriteItem", x => new AddFavoriteItemCommandApiDto(x));
Command<FavoriteItemDTO>("RemoveFavoriteItem", x => new RemoveFavoriteItemCommandApiDto(x));
Command<NewProcurationDTO>("CreateProcuration", x => new CreateProcurationCommandApiDto(x));
Command<DeactivateProcurationDTO>("DeactivateProcuration", x => new DeactivateProcurationCommandApiDto(x));
Command<ActivateProcurationDTO>("ActivateProcuration", x => new ActivateProcurationCommandApiDto(x));
Command<NewDigitalSignatureDTO>("AddDigitalSignature", x => new AddDigitalSignatureCommandApiDto(x));
Command<RemoveDigitalSignatureDTO>("RemoveDigitalSignature", x => new RemoveDigitalSignatureCommandApiDto(x));
Command<OrgGroupDTO>("CreateOrgGroup", x => new CreateOrgGroupCommandApiDto([x]));
Command<OrgGroupDTO>("DeleteOrgGroup", x => new DeleteOrgGroupCommandApiDto(x));
Command<OrgGroupDTO>("EditOrgGroup", x => new EditOrgGroupCommandApiDto([x]));
Command<SaveFacsimileDTO>("SaveFacsimile", x => new SaveFacsimileCommandApiDto(x));
Command<RemoveFacsimileDTO>("RemoveFacsimile", x => new RemoveFacsimileCommandApiDto(x));

var lite = app.MapGroup("lite/api");
lite.MapGet("Organization", () => Json(cache.Organization));
lite.MapGet("PersonById", (Guid id, bool includeSecurityGroups) => Json(PersonBundle(id, includeSecurityGroups)));
lite.MapGet("PersonBySid", (string sid, bool includeSecurityGroups) =>
    Json(PersonBundle(cache.Organization.Persons.FirstOrDefault(x => x.Base64DomainSid == sid)?.Id, includeSecurityGroups)));
lite.MapGet("Persons", (bool includeFired) => Json(PersonsBundle([.. cache.Current.People.Where(x => includeFired || !x.IsFired())], false)));
lite.MapGet("Subordinates", (Guid staffPositionId) => Json(PositionBundle(staffPositionId, SubordinatesPart)));
lite.MapGet("Supervisors", (Guid staffPositionId) => Json(PositionBundle(staffPositionId, SupervisorsPart)));

app.MapHub<OrganizationRefreshHub>(OrganizationRefreshSignalR.HubPath);
app.Run();

// Runs the command through the library in file mode, which publishes a changed organization as a new version;
// every hub client is told of a change. A command that changes nothing (a null result) sends no notice.
void Command<T>(string name, Func<T, CommandApiDto> command) =>
    api.MapPost(name, async (HttpRequest request, IHubContext<OrganizationRefreshHub> hub, IOrgStructureExecutor executor) =>
    {
        var dto = JsonConvert.DeserializeObject<T>(await new StreamReader(request.Body).ReadToEndAsync());
        var before = cache.Organization;
        await executor.ExecuteCommand(command(dto), CancellationToken.None);
        if (cache.Organization is { } after && !ReferenceEquals(after, before))
            await hub.Clients.All.SendAsync(OrganizationRefreshSignalR.OrganizationChangedMethod,
                new OrganizationRefreshNotification { VersionTime = after.VersionTime.Value });
        return Json(null);
    });

IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

OrganizationDTO PersonBundle(Guid? id, bool includeSecurityGroups) =>
    cache.Current.People.GetOrDefault(id) is { } person
        ? PersonsBundle([person], includeSecurityGroups)
        : new OrganizationDTO();

// The persons, their appointments, positions and units; security groups only when asked for.
OrganizationDTO PersonsBundle(IReadOnlyList<Person> persons, bool includeSecurityGroups) =>
    Bundle(persons.SelectMany(x => x.Appointments.Select(a => a.StaffPosition)), persons, includeSecurityGroups);

OrganizationDTO PositionBundle(Guid id, Func<StaffPosition, IEnumerable<StaffPosition>> part) =>
    cache.Current.StaffPositions.GetOrDefault(id) is { } position
        ? Bundle(part(position), [], false)
        : new OrganizationDTO();

// Everything the subordinate walk can reach: the unit's subtree and, through relations, the subtrees and
// positions they subordinate, followed to the end.
IEnumerable<StaffPosition> SubordinatesPart(StaffPosition position)
{
    var part = new HashSet<StaffPosition>(Subtree(position.OrgUnit)) { position };
    for (var queue = new Queue<StaffPosition>(part); queue.TryDequeue(out var next);)
        foreach (var relation in next.SubordinateRelations)
            foreach (var x in relation.SubordinatedOrgUnit is { } unit ? Subtree(unit) : [relation.SubordinatedStaffPosition])
                if (part.Add(x))
                    queue.Enqueue(x);
    return part;

    static IEnumerable<StaffPosition> Subtree(OrgUnit unit) => unit.GetAllStaffPositions(excludeNonAppointed: false);
}

// Everything the supervisor walk reads: the managers of the unit and of its parents, and the chiefs by relation.
IEnumerable<StaffPosition> SupervisorsPart(StaffPosition position)
{
    var units = new List<OrgUnit>();
    for (var unit = position.OrgUnit; unit != null; unit = unit.ParentOrgUnit)
        units.Add(unit);
    return units.SelectMany(x => x.Managers.Concat(x.ChiefRelations.Select(r => r.StaffPosition)))
        .Concat(position.ChiefRelations.Select(x => x.StaffPosition))
        .Append(position).ToHashSet();
}

// Cuts the stored organization down to the given positions with their appointments and people, the units above
// them, the given persons, and the relations among all these.
OrganizationDTO Bundle(IEnumerable<StaffPosition> positions, IEnumerable<Person> persons, bool includeSecurityGroups)
{
    var ids = positions.Select(x => x.Id).Concat(persons.Select(x => x.Id)).ToHashSet();
    foreach (var appointment in cache.Current.Appointments.Where(x => ids.Contains(x.StaffPosition.Id)).ToList())
        ids.UnionWith([appointment.Id, appointment.Person.Id]);
    foreach (var position in positions)
        for (var unit = position.OrgUnit; unit != null; unit = unit.ParentOrgUnit)
            ids.Add(unit.Id);
    var organization = cache.Organization;
    return new OrganizationDTO
    {
        VersionTime = organization.VersionTime,
        OrgUnits = [.. organization.OrgUnits.Where(x => ids.Contains(x.Id))],
        StaffPositions = [.. organization.StaffPositions.Where(x => ids.Contains(x.Id))],
        Appointments = [.. organization.Appointments.Where(x => ids.Contains(x.Id))],
        Persons = [.. organization.Persons.Where(x => ids.Contains(x.Id))
            .Select(x => includeSecurityGroups ? x : x with { SecurityGroups = [] })],
        Relations = [.. organization.Relations.Where(x => ids.Contains(x.PrincipalId) && ids.Contains(x.DependentId))],
        RelationTypes = organization.RelationTypes,
    };
}

// Clients only listen; any access token is accepted.
class OrganizationRefreshHub : Hub
{
}
