/*
 * Runs the organization client against a ServiceStub reached over HTTP and checks loads, commands,
 * error handling, refresh signals and the lite API. Each test starts its own cache through Start.
 * A second cache started the same way acts as a fresh client, and it can see a change only if the
 * service stored it. xUnit gives every test in the class the one ServiceStub instance, so data a
 * test writes stays on the service for later tests. The signal tests run the cache inside a
 * generic host or call the subscriber's handler through reflection.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OrgStructure.Contracts.DTO;
using OrgStructure.Extensions;
using OrgStructure.Lite;
using OrgStructure.Model;
using OrgStructure.Model.Extensions;
using OrgStructure.SignalR;
using Solo.Butler.ConfidentialClient;

namespace OrgStructure.Tests;

/// <summary>
/// Host mode against the service replacement: loads, commands, errors, live refresh and the lite API.
/// </summary>
public class HostTests : IClassFixture<ServiceStub>
{
    /// <summary>
    /// xUnit shares this fixture across every test of the class, so its stored data is not reset
    /// between tests.
    /// </summary>
    private readonly ServiceStub _service;

    public HostTests(ServiceStub service)
    {
        _service = service;
    }

    /// <summary>
    /// Builds a new container on each call and awaits Start before returning, so Current is already
    /// loaded. Caches from separate calls are independent of each other.
    /// </summary>
    private static async Task<OrganizationClientCache> Start(Action<OrgStructureOptionBuilder> configure)
    {
        var services = new ServiceCollection().AddLogging();
        services.AddOrgStructureApi(configure);
        var cache = services.BuildServiceProvider().Cache();
        await cache.Start();
        return cache;
    }

    [Fact]
    public async Task ConnectToLocalhost_loads_the_structure_from_the_service()
    {
        // ConnectToLocalhost takes only the port, while the other tests pass the stub's full Url
        // to ConnectToHost.
        var cache = await Start(b => b.ConnectToLocalhost(_service.Port));

        Assert.Equal("Директор департамента", cache.Current.People[Sample.Person(2)].MainAppointment!.StaffPosition.PostName);
    }

    [Fact]
    public async Task A_command_through_the_service_shows_in_Current_and_in_the_next_load()
    {
        var cache = await Start(b => b.ConnectToHost(_service.Url));

        // The command is issued through the person objects of Current. The next assertion reads
        // this same cache, so it shows that Current reflects the change.
        await cache.Current.People[Sample.Person(5)].AddToFavorite(cache.Current.People[Sample.Person(6)]);

        Assert.Equal([Sample.Person(6)], cache.Current.People[Sample.Person(5)].FavoritePeople.Select(x => x.Id));
        // This cache loads from the service after the command, so a match shows the favorite was
        // stored there and not only applied locally.
        var other = await Start(b => b.ConnectToHost(_service.Url));
        Assert.Equal([Sample.Person(6)], other.Current.People[Sample.Person(5)].FavoritePeople.Select(x => x.Id));
    }

    [Fact]
    public async Task An_error_status_reaches_the_caller_as_an_exception()
    {
        var cache = await Start(b => b.ConnectToHost(_service.Url));
        // Current is captured before the call so the test can check afterwards that the failed
        // command left it in place.
        var before = cache.Current;

        // The test expects the service to answer this create with an error status, which the
        // client raises as OrgStructureHttpRequestException instead of returning normally.
        var error = await Assert.ThrowsAsync<OrgStructureHttpRequestException>(() => before.Procurations.Create(new NewProcurationDTO
        {
            Number = "Д-1/2024", IssueDate = DateTime.Today, GranterPersonId = Sample.Person(1), ProxyPersonId = Sample.Person(3)
        }));

        // RequestUri on the exception carries the endpoint that was called.
        Assert.Contains("CreateProcuration", error.RequestUri);
        // Same reference, so no new structure was published after the failure.
        Assert.Same(before, cache.Current);
    }

    [Fact]
    public async Task A_facsimile_of_an_unknown_person_through_the_service_leaves_the_structure()
    {
        var cache = await Start(b => b.ConnectToHost(_service.Url));
        // An unchanged VersionTime after the command means no newer structure was loaded.
        var version = cache.Organization.VersionTime;

        // The DTO names a random PersonId that no person has, although the call is made on
        // Person(3). The call is expected to complete without throwing.
        await cache.Current.People[Sample.Person(3)].AddFacsimile(new SaveFacsimileDTO
        {
            PersonId = Guid.NewGuid(), ValueType = FacsimileValueType.Signature, Value = [1]
        });

        Assert.Equal(version, cache.Organization.VersionTime);
    }

    [Fact]
    public async Task The_cache_follows_the_service_signal_without_a_refresh()
    {
        // A full generic host is built so that StartAsync runs the hosted services that
        // AddOrgStructureApi registers. The test relies on them to carry the service's change
        // signal.
        var builder = Host.CreateApplicationBuilder();
        builder.Services.AddSingleton<IClientCredentialsTokenProvider>(new FixedClientCredentialsTokenProvider());
        builder.Services.AddOrgStructureApi(b => b.ConnectToHost(_service.Url));
        using var host = builder.Build();
        await host.StartAsync();
        var cache = host.Services.GetRequiredService<OrganizationClientCache>();
        await cache.Start();
        // Commands go through this second cache, which has no host, so the subscribing cache can
        // learn of them only from the service.
        var other = await Start(b => b.ConnectToHost(_service.Url));

        // The first change may arrive through the subscriber's refresh after it connects; the second only
        // through the signal.
        foreach (var unit in new[] { Sample.Unit(2), Sample.Unit(4) })
        {
            await other.Current.People[Sample.Person(7)].AddToFavorite(other.Current.OrgUnits[unit]);
            // Polls every 50 ms for up to 20 seconds. The Assert after the loop fails the test if
            // the favorite never arrived.
            for (var deadline = DateTime.Now.AddSeconds(20);
                 !cache.Current.People[Sample.Person(7)].FavoriteOrgUnits.Any(x => x.Id == unit) && DateTime.Now < deadline;)
                await Task.Delay(50);
            Assert.Contains(cache.Current.People[Sample.Person(7)].FavoriteOrgUnits, x => x.Id == unit);
        }
        await host.StopAsync();
    }

    [Fact]
    public async Task A_notice_of_a_version_the_cache_holds_triggers_no_load()
    {
        // The cache loads from the sample file, not from the stub. The subscriber comes from the
        // same provider, so it refreshes this cache.
        await using var services = Sample.Services(more: s => s.AddSingleton<IClientCredentialsTokenProvider>(new FixedClientCredentialsTokenProvider()));
        var cache = services.Cache();
        await cache.Start();
        var subscriber = services.GetRequiredService<IOrganizationRefreshSignalSubscriber>();
        // RefreshOrganization is non-public, so reflection calls it directly with a notification
        // and a token, and no live connection is needed.
        var notify = subscriber.GetType().GetMethod("RefreshOrganization", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!;
        Task Notify(DateTime version) => (Task)notify.Invoke(subscriber, [new OrganizationRefreshNotification { VersionTime = version }, CancellationToken.None])!;
        var current = cache.Current;

        // A notice carrying the version the cache already holds leaves the same instance in
        // Current.
        await Notify(cache.Organization.VersionTime!.Value);
        Assert.Same(current, cache.Current);

        // A version one second later is enough to trigger a load, which publishes a new instance.
        await Notify(cache.Organization.VersionTime!.Value.AddSeconds(1));
        Assert.NotSame(current, cache.Current);
    }

    [Fact]
    public async Task Lite_api_reads_people_and_a_position_s_subordinates_and_supervisors()
    {
        // The lite API is built directly from the stub's URL string, without the container.
        var lite = new OrgStructureLiteApi(_service.Url.ToString());

        Assert.Equal("Иванов", (await lite.GetPersonById(Sample.Person(1)))!.LastName);
        // An unknown id yields null rather than an exception.
        Assert.Null(await lite.GetPersonById(Guid.NewGuid()));
        var sid = Convert.FromBase64String("AQUAAAAAAAUVAAAAAQAAAAIAAAADAAAA6QMAAA==");
        Assert.Equal(Sample.Person(1), (await lite.GetPersonBySid(sid))!.Id);
        // There are seven people by default and eight with includeFired, so the data holds one
        // fired person. GetOrganization counts all eight.
        Assert.Equal(7, (await lite.GetPersons()).Count);
        Assert.Equal(8, (await lite.GetPersons(includeFired: true)).Count);
        Assert.Equal(8, (await lite.GetOrganization()).People.Count());

        // The lite bundles answer as the whole structure does.
        using var services = Sample.Services();
        // The expected answers come from the local sample file, so the comparison holds only while
        // the stub serves the same organization.
        var model = services.Cache().Current.StaffPositions;
        foreach (var position in new[] { Sample.Position(1), Sample.Position(2), Sample.Position(4) })
        {
            Assert.Equal(Ids(model[position].GetDirectSubordinates()), Ids(await lite.GetDirectSubordinatesByStaffPositionId(position)));
            Assert.Equal(Ids(model[position].GetSubordinates()), Ids(await lite.GetSubordinatesByStaffPositionId(position)));
            Assert.Equal(Ids(model[position].GetDirectSupervisors()), Ids(await lite.GetDirectSupervisorsByStaffPositionId(position)));
            Assert.Equal(Ids(model[position].GetSupervisors()), Ids(await lite.GetSupervisorsByStaffPositionId(position)));
        }
        // These two checks keep the loop from passing merely because both sides are empty.
        Assert.NotEmpty(await lite.GetSubordinatesByStaffPositionId(Sample.Position(1)));
        Assert.NotEmpty(await lite.GetSupervisorsByStaffPositionId(Sample.Position(4)));

        // Vacant positions are dropped and the ids sorted, so the comparison asks only which
        // occupied positions appear, not in what order.
        static IEnumerable<Guid> Ids(IEnumerable<StaffPosition> positions) => positions.Where(x => x.Appointment != null).Select(x => x.Id).Order();
    }
}
