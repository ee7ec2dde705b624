/*
 * A task scheduler that queues each task to the thread pool with a one-shot claim, so a task runs
 * at most once whether it is run from the queue, inlined or dequeued. A diagnostics helper writes
 * debug log lines for search index build phases, with elapsed time, thread-pool load and
 * organization counts.
 */
using Salazki.SearchEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using OrgStructure.Model;
using Microsoft.Extensions.Logging;

namespace OrgStructure.Search;

internal sealed class HierarchyWarmupTaskScheduler : TaskScheduler
{
    private sealed class WorkItem
    {
        private Task? _task;

        public WorkItem(Task task)
        {
            _task = task;
        }

        /// <summary>
        /// An atomic exchange, so exactly one of the queued callback, inline execution or
        /// TryDequeue gets the task; the others get null.
        /// </summary>
        internal Task? TakeTask() => Interlocked.Exchange(ref _task, null);
    }

    /// <summary>
    /// Keys are held weakly, so entries do not keep finished tasks alive; GetValue creates one
    /// WorkItem per task.
    /// </summary>
    private readonly ConditionalWeakTable<Task, WorkItem> _workItems = new();

    internal static HierarchyWarmupTaskScheduler Instance { get; } = new();

    protected override void QueueTask(Task task)
    {
        // The work item goes to the global pool queue without flowing ExecutionContext. It skips
        // the task if an inline run or dequeue already claimed it.
        ThreadPool.UnsafeQueueUserWorkItem(static state =>
        {
            var task = state.Item2.TakeTask();
            if (task is not null)
            {
                state.Item1.TryExecuteTask(task);
            }
        }, (this, GetWorkItem(task)), preferLocal: false);
    }

    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
    {
        // Claiming the task here makes the queued callback skip it later.
        if (taskWasPreviouslyQueued)
        {
            _ = GetWorkItem(task).TakeTask();
        }
        return TryExecuteTask(task);
    }

    protected override bool TryDequeue(Task task)
    {
        return GetWorkItem(task).TakeTask() is not null;
    }

    protected override IEnumerable<Task>? GetScheduledTasks() => null;

    private WorkItem GetWorkItem(Task task)
    {
        return _workItems.GetValue(task, static queuedTask => new WorkItem(queuedTask));
    }
}

internal sealed class SearchIndexBuildDiagnostics
{
    private readonly ILogger _logger;
    private readonly IOrgStructure _organization;
    private readonly Guid _buildId = Guid.NewGuid();
    /// <summary>
    /// Captured once, so every line of one build reports the same date.
    /// </summary>
    private readonly DateTime _date = RelationDateScope.Today;

    public SearchIndexBuildDiagnostics(ILogger logger, IOrgStructure organization)
    {
        _logger = logger;
        _organization = organization;
    }

    /// <summary>
    /// The start line passes 0, which logs elapsed as 0. The returned timestamp is what Complete
    /// expects.
    /// </summary>
    internal long Start(string phase)
    {
        Log(phase + ".Started", 0);
        return Stopwatch.GetTimestamp();
    }

    internal void Complete(string phase, long started)
    {
        Log(phase + ".Completed", started);
    }

    private void Log(string phase, long started)
    {
        // Returns before gathering thread-pool figures when debug logging is off.
        if (!_logger.IsEnabled(LogLevel.Debug)) return;

        // Busy workers are max minus available; for example, 32767 max and 32760 available gives
        // 7.
        ThreadPool.GetAvailableThreads(out var availableWorkers, out _);
        ThreadPool.GetMaxThreads(out var maximumWorkers, out _);
        _logger.LogDebug(
            "[OrgSearch] {SearchBuildId} source {SourceVersion}, date {SearchDate}, {Phase}: elapsed {ElapsedMs} ms, thread {ManagedThreadId}, pool threads {PoolThreads}, busy {BusyWorkers}, queued {QueuedWorkItems}, positions {PositionCount}, appointments {AppointmentCount}, people {PersonCount}, units {UnitCount}, groups {GroupCount}",
            _buildId,
            _organization.VersionTime,
            _date,
            phase,
            started == 0 ? 0d : Stopwatch.GetElapsedTime(started).TotalMilliseconds,
            Environment.CurrentManagedThreadId,
            ThreadPool.ThreadCount,
            maximumWorkers - availableWorkers,
            ThreadPool.PendingWorkItemCount,
            _organization.StaffPositions.Count,
            _organization.Appointments.Count,
            _organization.People.Count,
            _organization.OrgUnits.Count,
            _organization.OrgGroups.Count);
    }
}
