/*
 * Checks how the cache publishes reloaded structures: an explicit Refresh, the refresh handler and
 * task runners after a load, the timer, the timeout floor and view builders. Each test builds its
 * own provider from the sample file. Waits are bounded, so a missing signal fails the test instead
 * of hanging it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using OrgStructure.Model;

namespace OrgStructure.Tests;

public class RefreshTests
{
    [Fact]
    public async Task Refresh_publishes_a_new_structure_with_a_later_version()
    {
        using var services = Sample.Services();
        var cache = services.Cache();
        await cache.Start();
        var first = cache.Current;

        // Even from an unchanged file, Refresh publishes a new Current with a later VersionTime.
        await cache.Refresh();

        Assert.NotSame(first, cache.Current);
        Assert.True(cache.Current.VersionTime > first.VersionTime);
    }

    [Fact]
    public async Task Refresh_handler_and_task_runners_run_after_a_load()
    {
        // The handler and the runner each complete their own Runner's TaskCompletionSource. The
        // ten-second WaitAsync fails the test if either never ran.
        var handlerRan = new Runner();
        var runner = new Runner();
        using var services = Sample.Services(
            b => b.SetRefreshHandler<Handler>(),
            s => s.AddSingleton(handlerRan).AddSingleton<IOrgStructureTaskRunner>(runner));

        await services.Cache().Start();
        await Task.WhenAll(handlerRan.Ran.Task, runner.Ran.Task).WaitAsync(TimeSpan.FromSeconds(10));
    }

    [Fact]
    public async Task The_timer_refreshes_without_a_call()
    {
        using var services = Sample.Services(more: s =>
            s.Configure<OrgStructureOptions>(o => o.CacheRefreshTimeout = TimeSpan.FromMilliseconds(200)));
        var cache = services.Cache();
        await cache.Start();
        var first = cache.Current;

        var deadline = DateTime.Now.AddSeconds(10);
        while (ReferenceEquals(first, cache.Current) && DateTime.Now < deadline)
            await Task.Delay(50);

        Assert.True(cache.Current.VersionTime > first.VersionTime);
    }

    [Fact]
    public void SetRefreshTimeout_raises_a_timeout_under_a_minute_to_one_minute()
    {
        using var services = Sample.Services(b => b.SetRefreshTimeout(TimeSpan.FromSeconds(5)));

        Assert.Equal(TimeSpan.FromMinutes(1), services.GetRequiredService<IOptions<OrgStructureOptions>>().Value.CacheRefreshTimeout);
    }

    [Fact]
    public async Task View_builders_are_read_through_Views()
    {
        // The parameterless CountView gets the key "people", and the instance passed to
        // SetViewBuilders has the key "other". Both count all eight people, fired included.
        using var services = Sample.Services(b => b.SetViewBuilder<CountView>().SetViewBuilders([new CountView("other"), ]));
        var views = services.Cache().Current.Views;

        Assert.Equal(8, await views["people"].GetValue());
        Assert.Equal(8, await views["other"].GetValue());
    }

    private class Handler(Runner ran) : IOrganizationRefreshedEventHandler
    {
        /// <summary>
        /// The Runner registered as a singleton reaches the handler through its constructor.
        /// </summary>
        public Task RunAfterLoad(CancellationToken ct) => ran.RunAfterLoad(ct);
    }

    private class Runner : IOrgStructureTaskRunner
    {
        public TaskCompletionSource Ran { get; } = new();

        public Task RunAfterLoad(CancellationToken ct)
        {
            // TrySetResult is used so that a later load does not throw on a source that is already
            // completed.
            Ran.TrySetResult();
            return Task.CompletedTask;
        }
    }

    private class CountView(string key) : IOrganizationViewBuilder
    {
        public CountView() : this("people") { }

        public string Key => key;

        public bool IsRequiredForPublication => false;

        public Task<object> Build(IOrgStructure orgStructure, CancellationToken ct = default) =>
            Task.FromResult<object>(orgStructure.People.Count());
    }
}
