/*
 * Keeps a SignalR hub connection that refreshes the organization cache when the server announces a
 * newer version. StartAsync launches a background loop that creates the connection and starts it,
 * retrying every five seconds. It then refreshes the cache if one is loaded; after that, automatic
 * reconnect and the Closed handler take over. StopAsync cancels the shared stop token, waits for
 * the loop and disposes the connection.
 */
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using Solo.Butler.ConfidentialClient;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.SignalR;

internal sealed class SignalROrganizationRefreshSignalSubscriber : IOrganizationRefreshSignalSubscriber, IAsyncDisposable
{
    private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(5);
    private readonly OrgStructureOptions _config;
    private readonly Func<OrganizationClientCache> _cacheFactory;
    private readonly IClientCredentialsTokenProvider _tokens;
    private readonly ILogger<SignalROrganizationRefreshSignalSubscriber> _logger;
    /// <summary>
    /// Shared by the loop, the access token provider and all connection handlers; StopAsync cancels
    /// it and nothing here resets it.
    /// </summary>
    private readonly CancellationTokenSource _stopCts = new();
    private readonly object _sync = new();
    private HubConnection? _connection;
    private Task? _connectionLoopTask;

    public SignalROrganizationRefreshSignalSubscriber(
        OrgStructureOptions config,
        Func<OrganizationClientCache> cacheFactory,
        IClientCredentialsTokenProvider tokens,
        ILogger<SignalROrganizationRefreshSignalSubscriber> logger)
    {
        _config = config;
        _cacheFactory = cacheFactory;
        _tokens = tokens;
        _logger = logger;
    }

    public async ValueTask DisposeAsync()
    {
        await StopAsync(CancellationToken.None);
    }

    public Task StartAsync(CancellationToken ct)
    {
        // With no host, or with a file path configured, no subscription is made and the call
        // completes at once.
        if (_config.Host is null ||
            !string.IsNullOrWhiteSpace(_config.OrgStructureFilePath))
        {
            return Task.CompletedTask;
        }

        lock (_sync)
        {
            // Under the lock at most one loop runs; a finished loop may be replaced, which the
            // Closed handler relies on.
            if (_connectionLoopTask is null || _connectionLoopTask.IsCompleted)
            {
                _connectionLoopTask = Task.Run(
                    () => RunConnectionLoopAsync(_stopCts.Token),
                    CancellationToken.None);
            }
        }

        return Task.CompletedTask;
    }

    public async Task StopAsync(CancellationToken ct)
    {
        // Cancelled first so the loop stops retrying and the Closed handler does not restart it.
        _stopCts.Cancel();

        Task? connectionLoopTask;
        HubConnection? connection;
        lock (_sync)
        {
            connectionLoopTask = _connectionLoopTask;
            connection = _connection;
        }

        if (connectionLoopTask is not null)
        {
            // The given token bounds only this wait; the loop itself stops on the stop token.
            await WaitAsync(connectionLoopTask, ct);
        }

        if (connection is not null)
        {
            await connection.DisposeAsync();
        }
    }

    private async Task RunConnectionLoopAsync(CancellationToken ct)
    {
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // Created once and reused across retries and later restarts.
                var connection = _connection ?? (_connection = CreateConnection());
                // An already connected or reconnecting connection is left alone.
                if (connection.State == HubConnectionState.Disconnected)
                {
                    _logger.LogInformation("Starting org structure refresh SignalR subscription");
                    await connection.StartAsync(ct);
                    _logger.LogInformation("Org structure refresh SignalR subscription started");

                    // Catches up on changes that may have been missed while disconnected, but only
                    // when an organization is already cached.
                    var cache = _cacheFactory();
                    if (cache.Organization is not null)
                    {
                        await cache.Refresh(ct: ct);
                    }
                }
                // The loop ends after a successful start or when already connected; later drops
                // are handled by the connection's handlers.
                break;
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                break;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Failed to start org structure refresh SignalR subscription");
                try
                {
                    // A stop during the retry delay ends the loop instead of retrying.
                    await Task.Delay(RetryDelay, ct);
                }
                catch (OperationCanceledException) when (ct.IsCancellationRequested)
                {
                    break;
                }
            }
        }
    }

    private HubConnection CreateConnection()
    {
        var hubUrl = new Uri(_config.Host!, OrganizationRefreshSignalR.HubPath.TrimStart('/'));
        var connection = new HubConnectionBuilder()
            .WithUrl(hubUrl, options =>
            {
                options.UseDefaultCredentials = true;
                // A token is fetched for each connect attempt and abandoned on stop.
                options.AccessTokenProvider = () => _tokens.GetAsync("org-structure.api", _stopCts.Token);
            })
            .WithAutomaticReconnect()
            .Build();

        connection.On<OrganizationRefreshNotification>(
            OrganizationRefreshSignalR.OrganizationChangedMethod,
            notification => RefreshOrganization(notification, _stopCts.Token));
        connection.Reconnecting += error =>
        {
            _logger.LogWarning(error, "Org structure refresh SignalR subscription reconnecting");
            return Task.CompletedTask;
        };
        // Refreshes unconditionally, since notifications sent while disconnected were not
        // received.
        connection.Reconnected += async connectionId =>
        {
            _logger.LogInformation("Org structure refresh SignalR subscription reconnected: {ConnectionId}", connectionId);
            var cache = _cacheFactory();
            await cache.Refresh(ct: _stopCts.Token);
        };
        // Raised when the connection closes for good; unless stopping, StartAsync runs a new loop
        // on the existing connection.
        connection.Closed += async error =>
        {
            if (_stopCts.IsCancellationRequested) return;
            _logger.LogWarning(error, "Org structure refresh SignalR subscription closed");
            await StartAsync(CancellationToken.None);
        };

        return connection;
    }

    private async Task RefreshOrganization(OrganizationRefreshNotification notification, CancellationToken ct)
    {
        var cache = _cacheFactory();
        // With no cached organization the lifted comparison is false, so the refresh goes ahead; a
        // cached version equal to or later than the notification's skips it.
        if (cache.Organization?.VersionTime >= notification.VersionTime)
            return;

        _logger.LogInformation(
            "Received org structure refresh notification for version {VersionTime}",
            notification.VersionTime);
        await cache.Refresh(ct: ct);
    }

    /// <summary>
    /// Returns when the task ends, rethrowing its failure, or throws OperationCanceledException if
    /// the token fires first; the infinite Task.Delay serves only as a cancellation signal.
    /// </summary>
    private static async Task WaitAsync(Task task, CancellationToken ct)
    {
        if (task.IsCompleted)
        {
            await task;
            return;
        }

        var cancellation = Task.Delay(Timeout.InfiniteTimeSpan, ct);
        if (await Task.WhenAny(task, cancellation) != task)
        {
            ct.ThrowIfCancellationRequested();
        }
        await task;
    }
}
