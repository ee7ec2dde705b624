using Microsoft.Extensions.DependencyInjection;
using OrgStructure.Extensions;

namespace OrgStructure.Tests;

/// <summary>
/// The sample organization shipped in src/Sample, started as a host application would start it.
/// </summary>
internal static class Sample
{
    public static readonly string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "organization.json");

    public static ServiceProvider Services(Action<OrgStructureOptionBuilder> configure = null, Action<IServiceCollection> more = null)
    {
        var services = new ServiceCollection().AddLogging();
        more?.Invoke(services);
        services.AddOrgStructureApi(b =>
        {
            b.LoadFromFile(Path);
            configure?.Invoke(b);
        });
        return services.BuildServiceProvider();
    }

    public static OrganizationClientCache Cache(this ServiceProvider services) => services.GetRequiredService<OrganizationClientCache>();

    public static Guid Id(int kind, int n) => Guid.Parse($"00000000-0000-0000-{kind:D4}-{n:D12}");
    public static Guid Unit(int n) => Id(1, n);
    public static Guid Position(int n) => Id(2, n);
    public static Guid Person(int n) => Id(3, n);
    public static Guid Appointment(int n) => Id(4, n);
}
