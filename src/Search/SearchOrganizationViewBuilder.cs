using Microsoft.Extensions.Logging;
using OrgStructure.Model;
using Salazki.SearchEngine;

namespace OrgStructure.Search;

/// <summary>
/// Builds the search view: one in-memory index of units, people, appointments, staff positions
/// and org groups. Searches build it on first use, so publication does not wait for it.
/// </summary>
internal sealed class SearchOrganizationViewBuilder : IOrganizationViewBuilder
{
    private readonly ILogger _logger;

    public SearchOrganizationViewBuilder(ILogger<SearchOrganizationViewBuilder> logger)
    {
        _logger = logger;
    }

    public string Key => SearchOrganizationView.ViewKey;

    public bool IsRequiredForPublication => false;

    public Task<object> Build(IOrgStructure orgStructure, CancellationToken ct = default)
    {
        var diagnostics = new SearchIndexBuildDiagnostics(_logger, orgStructure);
        var started = diagnostics.Start("Index");
        var index = new SearchIndex();
        index.Add(new OrgUnitDefinition(), orgStructure.OrgUnits);
        index.Add(new PersonDefinition(), orgStructure.People);
        index.Add(new AppointmentDefinition(), orgStructure.Appointments);
        index.Add(new StaffPositionDeffinition(), orgStructure.StaffPositions);
        index.Add(new OrgGroupDefinition(), orgStructure.OrgGroups);
        diagnostics.Complete("Index", started);
        return Task.FromResult<object>(new SearchOrganizationView(index));
    }
}
