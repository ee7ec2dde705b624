/*
 * Keeps the locally loaded organization, coordinates cache refresh runs, and serializes view
 * building. LocalOrganizationState reads the organization from a JSON file once and hands out
 * copies stamped with strictly increasing version times. Remember accepts an organization only if
 * it is newer and does not come from a replaced source. RefreshCoordinator runs loads one at a
 * time on a background worker. A newer request cancels the running load and takes over its
 * waiters, and TryPublish lets only the live generation publish. SerializedOrganizationViewBuilder
 * wraps another builder so its Build calls never overlap.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using OrgStructure.Common;
using OrgStructure.Contracts.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure;

internal sealed class LocalOrganizationState
{
    private readonly OrgStructureOptions _config;
    /// <summary>
    /// _commandGate serializes Update and Remember, and _stateGate guards _organization and
    /// _lastIssuedVersion. Load takes only _stateGate, so reads go on while an Update callback is
    /// running.
    /// </summary>
    private readonly SemaphoreSlim _commandGate = new(1, 1);
    /// <summary>
    /// Maps each copy returned by Load to the _organization instance it was copied from. Keys are
    /// held weakly, so an entry disappears once its copy is collected.
    /// </summary>
    private readonly ConditionalWeakTable<OrganizationDTO, OrganizationDTO> _loadedSources = new();
    private readonly SemaphoreSlim _stateGate = new(1, 1);
    /// <summary>
    /// Highest version stamp handed out or accepted so far; CopyWithNextVersion always issues a
    /// later one.
    /// </summary>
    private DateTime? _lastIssuedVersion;
    private OrganizationDTO? _organization;

    public LocalOrganizationState(OrgStructureOptions config)
    {
        _config = config;
    }

    /// <summary>
    /// Only the first call reads and deserializes the file at OrgStructureFilePath; later calls
    /// reuse _organization. Each call returns a new copy with a new version, never the stored
    /// instance, and records which source it came from.
    /// </summary>
    public async Task<OrganizationDTO?> Load(CancellationToken ct)
    {
        await _stateGate.WaitAsync(ct);
        try
        {
            if (_organization is null)
            {
                var json = await File.ReadAllTextAsync(_config.OrgStructureFilePath!, ct);
                _organization = JsonConvert.DeserializeObject<OrganizationDTO>(json);
            }

            var loaded = CopyWithNextVersion(_organization);
            _loadedSources.Add(loaded, _organization);
            return loaded;
        }
        finally
        {
            _stateGate.Release();
        }
    }

    /// <summary>
    /// The callback runs under _commandGate only, so Load is not blocked while it works. A null
    /// result leaves the state untouched and returns null.
    /// </summary>
    public async Task<OrganizationDTO?> Update(Func<Task<OrganizationDTO?>> update, CancellationToken ct)
    {
        await _commandGate.WaitAsync(ct);
        try
        {
            var organization = await update();
            if (organization is null) return null;

            await _stateGate.WaitAsync(ct);
            try
            {
                // The stored instance itself is returned, unlike Load, which returns a copy.
                _organization = CopyWithNextVersion(organization);
                return _organization;
            }
            finally
            {
                _stateGate.Release();
            }
        }
        finally
        {
            _commandGate.Release();
        }
    }

    /// <summary>
    /// Returns whatever is current after the call, which is the stored organization when the
    /// argument is rejected.
    /// </summary>
    public async Task<OrganizationDTO> Remember(OrganizationDTO organization, CancellationToken ct)
    {
        await _commandGate.WaitAsync(ct);
        try
        {
            await _stateGate.WaitAsync(ct);
            try
            {
                // A copy from Load whose source has since been replaced by Update or Remember is
                // stale, so it is rejected even if its stamp is newer.
                if (_loadedSources.TryGetValue(organization, out var source) && !ReferenceEquals(source, _organization))
                {
                    return _organization!;
                }

                // A missing VersionTime compares as DateTime.MinValue. An equal stamp is rejected;
                // for example, stored 10:00 against incoming 10:00 keeps the stored one.
                if (_organization is null ||
                    organization.VersionTime.GetValueOrDefault() >
                    _organization.VersionTime.GetValueOrDefault())
                {
                    _organization = organization;

                    // Without this removal, a later Remember of this same object would find its
                    // old source differing from _organization and be refused.
                    _loadedSources.Remove(organization);

                    // Raising the last issued version keeps later copies stamped after an accepted
                    // organization whose own stamp lies ahead.
                    if (organization.VersionTime is { } organizationVersion &&
                        (_lastIssuedVersion is null || organizationVersion > _lastIssuedVersion))
                    {
                        _lastIssuedVersion = organizationVersion;
                    }
                }

                return _organization;
            }
            finally
            {
                _stateGate.Release();
            }
        }
        finally
        {
            _commandGate.Release();
        }
    }

    /// <summary>
    /// Callers hold _stateGate. The stamp starts at the current time, moves up to the
    /// organization's own version if that is later, and then to one tick past the last issued stamp
    /// if it is not already beyond it. Example: last issued 12:00:00.0000000, clock at 11:59:59
    /// gives 12:00:00.0000001.
    /// </summary>
    private OrganizationDTO CopyWithNextVersion(OrganizationDTO organization)
    {
        var version = DateTime.Now;
        if (organization.VersionTime is { } organizationVersion && organizationVersion > version)
            version = organizationVersion;
        if (_lastIssuedVersion is { } lastVersion && lastVersion >= version)
            version = lastVersion.AddTicks(1);

        _lastIssuedVersion = version;
        return organization with { VersionTime = version };
    }
}

internal sealed class RefreshCoordinator
{
    /// <summary>
    /// A superseded load that takes at least this long to stop after its first cancellation is
    /// logged as a warning.
    /// </summary>
    private static readonly TimeSpan SlowCancellationThreshold = TimeSpan.FromSeconds(5);
    private ILogger _logger;
    private readonly object _sync = new();
    /// <summary>
    /// _active, _activeCts, _pending and _worker are read and written only under _sync. _pending
    /// holds at most one queued item, and _worker is null while no loop runs.
    /// </summary>
    private WorkItem? _active;
    private CancellationTokenSource? _activeCts;
    private WorkItem? _pending;
    private Task? _worker;

    public RefreshCoordinator(ILogger logger)
    {
        _logger = logger;
    }

    /// <summary>
    /// Set once a load finishes uncancelled with nothing queued after it; nothing here resets it.
    /// </summary>
    public bool Completed { get; private set; }

    public Task Restart(Func<CancellationToken, Task<Task>> load, CancellationToken ct = default)
    {
        return Enqueue(load, supersedingLoad: null, ct);
    }

    /// <summary>
    /// supersedingLoad runs instead of load when this request replaces pending or active work;
    /// otherwise load runs.
    /// </summary>
    public Task Restart(
        Func<CancellationToken, Task<Task>> load,
        Func<CancellationToken, Task<Task>> supersedingLoad,
        CancellationToken ct = default)
    {
        return Enqueue(load, supersedingLoad, ct);
    }

    /// <summary>
    /// Starts a load only if none has completed yet. While work is queued or running, the caller
    /// joins its waiter instead of replacing it.
    /// </summary>
    public Task Complete(Func<CancellationToken, Task<Task>> load, CancellationToken ct = default)
    {
        return Enqueue(load, null, ct, onlyIfIncomplete: true);
    }

    /// <summary>
    /// Runs publish under _sync, and only for the live, uncancelled generation with nothing queued.
    /// Because Enqueue sets _pending under the same lock before cancelling outside it, a replaced
    /// load cannot publish in that gap.
    /// </summary>
    internal bool TryPublish(CancellationToken generation, Action publish)
    {
        lock (_sync)
        {
            if (generation.IsCancellationRequested ||
                _pending is not null ||
                _activeCts?.Token != generation)
            {
                return false;
            }

            publish();
            return true;
        }
    }

    private Task Enqueue(
        Func<CancellationToken, Task<Task>> load,
        Func<CancellationToken, Task<Task>>? supersedingLoad,
        CancellationToken ct,
        bool onlyIfIncomplete = false)
    {
        TaskCompletionSource waiter;
        CancellationTokenSource? cancellationScope;
        lock (_sync)
        {
            if (onlyIfIncomplete)
            {
                if (Completed) return Task.CompletedTask;
                if ((_pending?.Waiter ?? _active?.Waiter) is { } completion)
                    return completion.Task.WaitAsync(ct);
            }

            // The newest item, pending or active, is replaced. Its waiter moves to the new item
            // and is cleared on the old one, so earlier callers get the replacement's outcome.
            // Example: A active with waiter W, then B queued holds W, then C replaces B and holds
            // W.
            var replacedWork = _pending ?? _active;
            waiter = replacedWork?.Waiter ?? new TaskCompletionSource(
                TaskCreationOptions.RunContinuationsAsynchronously);
            if (replacedWork is not null)
                replacedWork.Waiter = null;
            _pending = new WorkItem(replacedWork is not null ? supersedingLoad ?? load : load, ct, waiter);
            // Cancel runs registered callbacks synchronously, so it is called after the lock is
            // released.
            cancellationScope = _activeCts;
            // The timestamp is set only on the first supersession, so the measured stop time
            // starts there.
            if (_active is { CancellationTimestamp: null } olderActiveRefresh)
                olderActiveRefresh.CancellationTimestamp = Stopwatch.GetTimestamp();
            if (_worker is null)
                _worker = Task.Run(ProcessQueue);
        }

        // The worker may already have disposed this source after its load ended; that case is
        // ignored.
        if (cancellationScope is not null)
        {
            try
            {
                cancellationScope.Cancel();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        // This caller's token ends its own wait; it also cancels the load, because the generation
        // source is linked to the newest item's token.
        return waiter.Task.WaitAsync(ct);
    }

    /// <summary>
    /// The load returns a task of a task. The outer one resolves waiters, and the inner one is the
    /// rest of the work, awaited before the next item starts. The loop ends, clearing _worker under
    /// the lock, only when nothing is pending, so Enqueue starts a fresh worker.
    /// </summary>
    private async Task ProcessQueue()
    {
        while (true)
        {
            WorkItem workItem;
            CancellationTokenSource generationCts;
            lock (_sync)
            {
                if (_pending is null)
                {
                    _worker = null;
                    return;
                }

                workItem = _pending;
                _pending = null;
                _active = workItem;
                generationCts = CancellationTokenSource.CreateLinkedTokenSource(workItem.CancellationToken);
                _activeCts = generationCts;
            }

            try
            {
                var completion = await workItem.Load(generationCts.Token);
                lock (_sync)
                {
                    // With a newer item queued, this item's waiter already belongs to it, and a
                    // superseded load never sets Completed.
                    if (_pending is null)
                    {
                        // The load returned normally but its generation was cancelled, so waiters
                        // see cancellation, not success.
                        if (generationCts.IsCancellationRequested)
                        {
                            workItem.Waiter?.TrySetCanceled(generationCts.Token);
                        }
                        else
                        {
                            Completed = true;
                            workItem.Waiter?.TrySetResult();
                        }
                        workItem.Waiter = null;
                    }
                }
                // Failures of the inner task still reach the handlers below and are logged, though
                // the waiter was already resolved and cleared.
                await completion;
            }
            catch (OperationCanceledException) when (generationCts.IsCancellationRequested)
            {
                lock (_sync)
                {
                    workItem.Waiter?.TrySetCanceled(generationCts.Token);
                    workItem.Waiter = null;
                }
            }
            catch (Exception exception)
            {
                lock (_sync)
                {
                    workItem.Waiter?.TrySetException(exception);
                    workItem.Waiter = null;
                }
                _logger.LogError(exception, "Failed to refresh cache");
            }
            finally
            {
                TimeSpan? cancellationDuration;
                lock (_sync)
                {
                    cancellationDuration = workItem.CancellationTimestamp is { } cancelledAt
                        ? Stopwatch.GetElapsedTime(cancelledAt)
                        : null;

                    // Clearing _activeCts before disposal keeps TryPublish from matching this
                    // generation afterwards.
                    if (ReferenceEquals(_active, workItem))
                    {
                        _active = null;
                        _activeCts = null;
                    }
                }
                if (cancellationDuration is { } elapsed && elapsed >= SlowCancellationThreshold)
                {
                    _logger.LogWarning(
                        "Obsolete cache refresh took {CancellationDuration} to stop",
                        elapsed);
                }
                generationCts.Dispose();
            }
        }
    }

    private sealed class WorkItem
    {
        public WorkItem(
            Func<CancellationToken, Task<Task>> load,
            CancellationToken cancellationToken,
            TaskCompletionSource waiter)
        {
            Load = load;
            CancellationToken = cancellationToken;
            Waiter = waiter;
        }

        public Func<CancellationToken, Task<Task>> Load { get; }
        public CancellationToken CancellationToken { get; }
        public TaskCompletionSource? Waiter { get; set; }
        /// <summary>
        /// Stopwatch ticks of the first supersession, or null if the item was never superseded.
        /// </summary>
        public long? CancellationTimestamp { get; set; }
    }
}

internal sealed class SerializedOrganizationViewBuilder : IOrganizationViewBuilder
{
    private readonly IOrganizationViewBuilder _inner;
    /// <summary>
    /// Allows one Build at a time per wrapper. Cancelling while waiting throws without taking the
    /// gate, and Key and IsRequiredForPublication pass through unchanged.
    /// </summary>
    private readonly SemaphoreSlim _gate = new(1, 1);

    public SerializedOrganizationViewBuilder(IOrganizationViewBuilder inner)
    {
        _inner = inner;
    }

    public string Key => _inner.Key;
    public bool IsRequiredForPublication => _inner.IsRequiredForPublication;

    public async Task<object?> Build(
        OrgStructure.Model.IOrgStructure orgStructure,
        CancellationToken ct = default)
    {
        await _gate.WaitAsync(ct);
        try
        {
            return await _inner.Build(orgStructure, ct);
        }
        finally
        {
            _gate.Release();
        }
    }
}
