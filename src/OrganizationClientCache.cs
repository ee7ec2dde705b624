/*
 * Keeps the last published organization DTO together with its built IOrgStructure in one snapshot,
 * replaced as a single reference. Start and the public Refresh both hand Load to the
 * RefreshCoordinator, through Complete and Restart. Load gets a fresh executor to fetch the DTO
 * and build the structure, waits for the views that are required, and asks the coordinator to
 * publish. The timer calls Refresh on a fixed period, and each successful publish is followed by
 * the refreshed-event handler and the task runners.
 */
using Microsoft.Extensions.Logging;
using OrgStructure.Contracts.DTO;
using OrgStructure.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure;

/// <summary>
/// Holds the organization last published and reloads it on request and every CacheRefreshTimeout.
/// </summary>
public sealed class OrganizationClientCache : IDisposable
{
    private readonly Func<IOrgStructureExecutor> _executorFactory;
    private readonly OrgStructureOptions _config;
    private readonly IReadOnlyList<IOrganizationViewBuilder> _viewBuilders;
    private readonly IEnumerable<IOrgStructureTaskRunner> _taskRunners;
    private readonly RefreshCoordinator _coordinator;
    private readonly Timer _timer;
    private volatile Snapshot? _snapshot;

    public OrganizationClientCache(
        Func<IOrgStructureExecutor> executorFactory,
        OrgStructureOptions config,
        IEnumerable<IOrganizationViewBuilder> viewBuilders,
        IEnumerable<IOrgStructureTaskRunner> taskRunners,
        ILogger<OrganizationClientCache> logger)
    {
        _executorFactory = executorFactory;
        _config = config;
        // Wrapped once, so a builder never runs concurrently with itself across refreshes.
        _viewBuilders = viewBuilders.Select(x => new SerializedOrganizationViewBuilder(x)).ToList();
        _taskRunners = taskRunners;
        _coordinator = new RefreshCoordinator(logger);
        // The first tick comes one CacheRefreshTimeout after construction, then one each period;
        // the task is discarded with _ =, so the callback does not wait for the refresh.
        _timer = new Timer(_ => _ = Refresh(), null, config.CacheRefreshTimeout, config.CacheRefreshTimeout);
    }

    /// <summary>
    /// Before the first load, reading Current blocks until Start has loaded the structure.
    /// </summary>
    public IOrgStructure Current
    {
        get
        {
            // RunSync blocks the calling thread until Start finishes; the snapshot is then read
            // again.
            if (_snapshot is null)
                TaskEx.RunSync(() => Start());
            return _snapshot!.OrgStructure;
        }
    }

    /// <summary>
    /// Null until the first publish; unlike Current, reading it never starts a load.
    /// </summary>
    public OrganizationDTO? Organization => _snapshot?.Organization;

    public Task Start(CancellationToken ct = default) => _coordinator.Complete(Load, ct);

    public Task Refresh(CancellationToken ct = default) => _coordinator.Restart(Load, ct);

    /// <summary>
    /// Publishes an organization already in hand, with no load; a null organization is ignored.
    /// </summary>
    internal Task Refresh(OrganizationDTO? organization, CancellationToken ct)
    {
        if (organization is null) return Task.CompletedTask;
        // The coordinator supplies the token, here named generation, which Publish passes on to
        // building and to TryPublish.
        return _coordinator.Restart(generation => Publish(organization, generation), ct);
    }

    public void Dispose() => _timer.Dispose();

    /// <summary>
    /// The outer task ends when the structure is published or dropped; the inner task is the
    /// after-load work, so the two complete separately.
    /// </summary>
    private async Task<Task> Load(CancellationToken ct)
    {
        var organization = await _executorFactory().LoadOrganization(null, ct);
        return await Publish(organization, ct);
    }

    /// <summary>
    /// The returned task runs the refresh handler and task runners after publication.
    /// </summary>
    private async Task<Task> Publish(OrganizationDTO organization, CancellationToken ct)
    {
        var orgStructure = await _executorFactory().CreateOrgStructure(organization, _viewBuilders, _config, ct);
        // Only views marked IsRequiredForPublication are awaited; the search view is not, so it is
        // built on its first use.
        foreach (var builder in _viewBuilders.Where(x => x.IsRequiredForPublication))
            await orgStructure.Views[builder.Key].GetValue(ct);

        // TryPublish runs the assignment only if the coordinator accepts this run; otherwise the
        // built structure is dropped and no after-load work runs.
        if (!_coordinator.TryPublish(ct, () => _snapshot = new Snapshot(organization, orgStructure)))
            return Task.CompletedTask;
        return RunAfterLoad(ct);
    }

    private async Task RunAfterLoad(CancellationToken ct)
    {
        // The handler runs first, then each task runner in turn; a throw stops the ones after it.
        if (_config.RefreshedEventHandler != null)
            await _config.RefreshedEventHandler.RunAfterLoad(ct);
        foreach (var taskRunner in _taskRunners)
            await taskRunner.RunAfterLoad(ct);
    }

    private sealed record Snapshot(OrganizationDTO Organization, IOrgStructure OrgStructure);
}
