using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Configuration;
using LorbeRel.Application.Services.Service;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Infrastructure.EventSourcing;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Contracts.Interfaces.Session;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.ServiceProxy.Events;
using LorbeRel.ServiceProxy.Meshnet;
using LorbeRel.ServiceProxy.ServiceInfo;
using LorbeRel.ServiceProxy.Settings;

namespace LorbeRel.Service.Tests;

public class ServicePipeTests
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), $"lr-service-tests-{Guid.NewGuid():N}");
    private readonly CancellationTokenSource _stop = new();
    private MelranexContainer _service = null!;
    private ServiceProvider _client = null!;

    [OneTimeSetUp]
    public async Task StartService()
    {
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, Root);
        _service = await Program.Start(_stop.Token).WaitAsync(TimeSpan.FromSeconds(90));
        _client = ServiceClient.Create(_service, $"brarevan\\test\\{Guid.NewGuid():N}");
        await _client.GetRequiredService<PipeHost>().Start(CancellationToken.None);
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        _client.Dispose();
        _stop.Cancel();
        await Program.Shutdown(_service).WaitAsync(TimeSpan.FromSeconds(60));
        Directory.Delete(Root, true);
    }

    [Test]
    public async Task Settings_WrittenOverThePipe_AreKeptByTheService()
    {
        await Call<ISettingsGrpc>(c => c.SetAllowIncomingConnection(true));

        // The store writes the setting and its options pick the change up from the file.
        var settings = _service.Resolve<ISettingsManager>();
        for (var i = 0; i < 100 && !settings.GetAllowIncomingConnection(); i++)
            await Task.Delay(100);
        Assert.That(settings.GetAllowIncomingConnection(), Is.True);
    }

    [Test]
    public async Task AppMessagingBus_StoresASessionStarterUnderTheServicesRenewedSession()
    {
        var session = _service.Resolve<ISessionManager>();
        var before = session.GetFullSession();
        var bus = new ServiceMessagingBus(_client.GetRequiredService<IQuerySource>(), _client.GetRequiredService<ICommandSource>(),
            new EventSerializer(), new EventSessionIdProvider());

        await bus.RaiseEvent(new SessionStarter());

        var after = session.GetFullSession();
        Assert.That(after.ConnectionId, Is.Not.EqualTo(before.ConnectionId));
        Assert.That(await Ask<IEventsGrpc, string[]>(c => c.GetUnprocessedEvents(), []), Has.Some.Contains(after.ConnectionId.ToString()));
    }

    private sealed class SessionStarter : Event
    {
        public override bool IsSessionStarter => true;
    }

    [Test]
    public async Task Events_SavedOverThePipe_AreReadBackByType()
    {
        await Call<IEventsGrpc>(c => c.SaveEvent("{\"id\":1}", "connect"));
        await Call<IEventsGrpc>(c => c.SaveUnprocessedEvent("{\"id\":2}"));

        Assert.That(await Ask<IEventsGrpc, string[]>(c => c.GetEvents("connect"), []), Is.EqualTo(new[] { "{\"id\":1}" }));
        Assert.That(await Ask<IEventsGrpc, string[]>(c => c.GetUnprocessedEvents(), []), Does.Contain("{\"id\":2}"));
    }

    [Test]
    public async Task VersionAndChannelStatus_AreAnswered()
    {
        Assert.That(await Ask<IServiceVersionInformationGrpc, Version?>(c => c.GetVersion()!, null), Is.Not.Null);
#pragma warning disable CS0618
        Assert.That(await Ask<IServiceChannelStatusGrpc, bool>(c => c.IsServiceReady(), false), Is.True);
#pragma warning restore CS0618
    }

    [Test]
    public async Task MeshnetDebugStats_AreAnsweredOverThePipe()
    {
        // The routing service is looked up in the service-control stand-in's table.
        var table = Path.Combine(Root, "services.tsv");
        File.WriteAllText(table, "RemoteAccess\t/bin/true\n");
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", table);

        var stats = await Ask<IMeshnetGetDebugStatsGrpc, MeshnetDebugStats?>(c => c.ServiceValues()!, null);
        Environment.SetEnvironmentVariable("LORBEREL_SERVICES", null);

        Assert.That((stats?.ServiceState, stats?.IsMeshnetFcEnabled), Is.EqualTo(("Stopped", true)));
    }

    private Task Call<T>(Func<T, Task> call) where T : class =>
        _client.GetRequiredService<IPipeDiscovery>().GetCaller<T>().InvokeFirst(call, CancellationToken.None);

    private Task<TResult> Ask<T, TResult>(Func<T, Task<TResult>> call, TResult fallback) where T : class =>
        _client.GetRequiredService<IPipeDiscovery>().GetCaller<T>().InvokeFirstOrDefault(call, fallback, CancellationToken.None);
}
