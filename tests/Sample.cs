using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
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

    /// <summary>
    /// A temporary copy of the sample file changed by edit, for cases the sample itself doesn't hold.
    /// </summary>
    public static string Edited(Action<JObject> edit)
    {
        var json = JObject.Parse(File.ReadAllText(Path));
        edit(json);
        var path = System.IO.Path.GetTempFileName();
        File.WriteAllText(path, json.ToString());
        return path;
    }

    /// <summary>
    /// The record of a kind ("OrgUnits", "StaffPositions", ...) with this id, in a file being edited.
    /// </summary>
    public static JObject Item(this JObject json, string kind, Guid id) => (JObject)((JArray)json[kind]).Single(x => (Guid)x["Id"] == id);

    /// <summary>
    /// The root becomes a holding whose organization is the accounting unit, so the IT branch has no
    /// organization above it.
    /// </summary>
    public static void Holding(JObject json)
    {
        json.Item("OrgUnits", Unit(1))["Type"] = "Holding";
        json.Item("OrgUnits", Unit(4))["Type"] = "Organization";
    }

    public static OrganizationClientCache Cache(this ServiceProvider services) => services.GetRequiredService<OrganizationClientCache>();

    public static Guid Id(int kind, int n) => Guid.Parse($"00000000-0000-0000-{kind:D4}-{n:D12}");
    public static Guid Unit(int n) => Id(1, n);
    public static Guid Position(int n) => Id(2, n);
    public static Guid Person(int n) => Id(3, n);
    public static Guid Appointment(int n) => Id(4, n);
}
