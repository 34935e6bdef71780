using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Configuration;
using VpnStateHeartbeatDto = BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data.VpnStateHeartbeatDto;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Messages;
using BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Storage;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.DependencyInjection;
using SQLite;
using Dto = BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Contracts.Data.VpnState;

namespace BrareVan.LorbeRel.Connection.VpnStateHeartbeat.Tests;

public class VpnStateHeartbeatTests
{
    private static readonly string Prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";
    private readonly IKeyStorage _keys = new SecureKeyStorage(new SameUserProcessTrust());
    private CancellationTokenSource _stop = null!;
    private FakeVpnConnectionManager _vpn = null!;

    [SetUp]
    public void SetUp() => (_stop, _vpn) = (new(), new());

    [TearDown]
    public void TearDown() => _stop.Cancel();

    private IServiceCollection Endpoint(string name, string observed) => PipeEndpoint.Create(_keys, Prefix + name, Prefix + observed);

    private async Task<(ServiceProvider Service, ServiceProvider App)> Start(bool enabled)
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var service = Endpoint("service" + enabled, "app" + enabled)
            .AddPeriodicTasks(dir)
            .Configure<ConnectionFeatureConfig>(c => (c.VpnStateHeartbeatEnabled, c.VpnStateHeartbeatIntervalSeconds) = (enabled, 1))
            .AddSingleton<IVpnConnectionManager>(_vpn)
            .AddVpnStateHeartbeat()
            .AddSingleton<ISQLiteConnectionProvider>(new TempDb(Path.Combine(dir, "heartbeat.db")))
            .BuildServiceProvider();
        var app = Endpoint("app" + enabled, "service" + enabled).BuildServiceProvider();
        foreach (var step in service.GetServices<IBeforeStartup>()) await step.OnBeforeStartup();
        await service.GetRequiredService<PipeHost>().Start(_stop.Token);
        await app.GetRequiredService<PipeHost>().Start(_stop.Token);
        return (service, app);
    }

    private static Task<VpnStateHeartbeatDto[]?> History(ServiceProvider app) => app.GetRequiredService<IQuery>()
        .Query<VpnStateHeartbeatsQuery, VpnStateHeartbeatDto[]>(new(), VpnStateHeartbeatQueryException.FromPipeError);

    [Test]
    public async Task Service_StoresPeriodicAndChangedStates_AndAnswersHistoryQuery()
    {
        var (service, app) = await Start(enabled: true);
        var announced = new TaskCompletionSource();
        app.GetRequiredService<IEventTarget>().Subscribe<PeriodicVpnStateHeartbeatEvent>(_ => Task.FromResult(announced.TrySetResult()));
        foreach (var step in service.GetServices<IAfterStartup>()) await step.OnAfterStartup();

        await announced.Task.WaitAsync(TimeSpan.FromSeconds(5));
        _vpn.Change(VpnState.Connected);
        var history = await History(app);

        Assert.That(history!.First().VpnState, Is.EqualTo(Dto.Disconnected));
        Assert.That(history!.Last().VpnState, Is.EqualTo(Dto.Connected));
    }

    [Test]
    public async Task FeatureOff_StoresNothing()
    {
        var (service, app) = await Start(enabled: false);
        foreach (var step in service.GetServices<IAfterStartup>()) await step.OnAfterStartup();

        _vpn.Change(VpnState.Connected);

        Assert.That(await History(app), Is.Empty);
    }

    private sealed class TempDb(string path) : ISQLiteConnectionProvider
    {
        private readonly SQLiteConnectionWithLock _connection =
            new(new SQLiteConnectionString(path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, true));

        public SQLiteConnectionWithLock Get() => _connection;
    }

    private sealed class FakeVpnConnectionManager : IVpnConnectionManager
    {
        public IVpnManager CurrentVpnManager => throw new NotSupportedException();
        public VpnStatus VpnStatus { get; private set; } = new(VpnState.Disconnected);
        public event EventHandler<VpnStatusChangedEventArgs>? StatusChanged;
        public event EventHandler<VpnAnalyticsEventArgs>? AnalyticsEventRaised;
        public event EventHandler<VpnErrorOccurredEventArgs>? ErrorOccurred;

        public void Change(VpnState state)
        {
            VpnStatus = new VpnStatus(state);
            StatusChanged?.Invoke(this, new VpnStatusChangedEventArgs(VpnStatus));
        }

        public void RegisterVpnConnectionManager(string managerType, IVpnManager vpnManager) => throw new NotSupportedException();
        public void RegisterModernVpnConnectionManager(string managerType, IVpnManager vpnManager) => throw new NotSupportedException();
        public Task DeinitializeAdapters() => throw new NotSupportedException();
        public Task Connect(VpnConnection connection) => throw new NotSupportedException();
        public Task Disconnect() => throw new NotSupportedException();
    }
}
