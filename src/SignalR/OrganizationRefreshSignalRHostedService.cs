/*
 * Hosted-service adapter that forwards host start and stop to the injected refresh-signal
 * subscriber. Also a subscriber that does nothing, and the payload carrying a changed
 * organization's version time.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace OrgStructure.SignalR;

internal sealed class OrganizationRefreshSignalRHostedService : IHostedService
{
    private readonly IOrganizationRefreshSignalSubscriber _subscriber;

    public OrganizationRefreshSignalRHostedService(IOrganizationRefreshSignalSubscriber subscriber)
    {
        _subscriber = subscriber;
    }

    public Task StartAsync(CancellationToken cancellationToken)
    {
        return _subscriber.StartAsync(cancellationToken);
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return _subscriber.StopAsync(cancellationToken);
    }
}

internal sealed class NoopOrganizationRefreshSignalSubscriber : IOrganizationRefreshSignalSubscriber
{
    public Task StartAsync(CancellationToken ct) => Task.CompletedTask;
    public Task StopAsync(CancellationToken ct) => Task.CompletedTask;
}

public sealed class OrganizationRefreshNotification
{
    /// <summary>
    /// Compared with the cached organization's VersionTime so that notifications not newer than the
    /// cache are ignored.
    /// </summary>
    public DateTime VersionTime { get; init; }
}
