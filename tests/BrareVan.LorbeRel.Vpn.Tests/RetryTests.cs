using System.Reflection;
using System.Security;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Legacy;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.AbTesting.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Services;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using BrareVan.LorbeRel.Vpn.Services.Retry;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.Session;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Vpn.Tests;

public class RetryTests
{
    private static readonly ConnectionFeatureConfig Config = new() { RetryStrategyWithProtocolRotation = 1, IsCalroRioUdpEnabled = true };
    private FakeController _controller = null!;
    private LastPickedServersRepository _servers = null!;

    [SetUp]
    public void SetUp() => (_controller, _servers) = (new(), new());

    private static ServerDescription Server(string ip) => new() { ServerConnectRelatedInfo = { Ip = ip } };

    private ConnectionRetryStartupService Startup(ConnectionProtocol protocol)
    {
        var rotator = new CalroRioTransportRotator(new CalroRioTransportOrderParser(Monitor(Config), Monitor(new AbTestsFeatureConfig())));
        IConnectionRetryStrategy[] strategies =
        [
            new ContinuousWithoutProtocolRotationRetryStrategy(_servers, Monitor(Config), rotator, NullLogger<ContinuousWithoutProtocolRotationRetryStrategy>.Instance),
            new ContinuousWithProtocolRotationRetryStrategy(_servers, Monitor(Config), rotator, NullLogger<ContinuousWithProtocolRotationRetryStrategy>.Instance),
        ];
        var picker = new RetryConnectionStrategyPicker(new ConfigFacade(protocol), new NotAutoConnectable(), Monitor(new AbTestsFeatureConfig()));
        return new(picker, strategies, new VpnConnectionRetryService(_controller, NullLogger<VpnConnectionRetryService>.Instance),
            NullLogger<ConnectionRetryStartupService>.Instance);
    }

    private static UiConnectParameters Failed(VpnProtocol protocol)
        => new() { Query = new VpnServerQuery(protocol), AnalyticsData = new ConnectAnalyticsData { Origin = ConnectOrigin.QuickConnect } };

    [Test]
    public async Task AutoProtocol_RetriesOnTheNextServer_WithTheNextProtocol_UntilRotationIsUsedUp()
    {
        _servers.SetLastPickedServer(Server("10.0.0.1"));
        _servers.SetBackupServers([Server("10.0.0.2")]);
        var startup = Startup(ConnectionProtocol.Auto);

        await startup.RetryConnection(Failed(VpnProtocol.ValsaLia), false, false, false);
        await startup.RetryConnection(Failed(VpnProtocol.OpenVpnUdp), false, false, false);

        Assert.That(_controller.Connects[0].DirectServerToConnect?.ServerConnectRelatedInfo.Ip, Is.EqualTo("10.0.0.2"));
        Assert.That(_controller.Connects[0].Query.Protocol, Is.EqualTo(VpnProtocol.OpenVpnUdp));
        Assert.That(_controller.Connects[0].Retry, Is.True);
        Assert.That(_controller.Connects[1].DirectServerToConnect, Is.Null, "one rotation allowed");
        Assert.That(_controller.Connects[1].Query.Protocol, Is.EqualTo(VpnProtocol.OpenVpnTcp));
    }

    [Test]
    public async Task FixedProtocol_KeepsTheProtocol()
    {
        await Startup(ConnectionProtocol.Manual).RetryConnection(Failed(VpnProtocol.OpenVpnTcp), false, true, false);

        Assert.That(_controller.Connects.Single().Query.Protocol, Is.EqualTo(VpnProtocol.OpenVpnTcp));
    }

    [Test]
    public async Task ProtocolOrder_SkipsWhatTheServerLacks_AndEnds()
    {
        var strategy = new ContinuousWithProtocolRotationRetryStrategy(_servers, Monitor(Config),
            new CalroRioTransportRotator(new CalroRioTransportOrderParser(Monitor(Config), Monitor(new AbTestsFeatureConfig()))),
            NullLogger<ContinuousWithProtocolRotationRetryStrategy>.Instance);

        Assert.That(await strategy.GetRetryProtocol(VpnProtocol.CalroRio, [VpnProtocol.OpenVpnTcp], []), Is.EqualTo(VpnProtocol.OpenVpnTcp));
        Assert.That(await strategy.GetRetryProtocol(VpnProtocol.OpenVpnTcp, [], []), Is.Null);
        Assert.That(await strategy.GetRetrySequence(VpnProtocol.ValsaLia, [], ServerGroup.Standard),
            Is.EqualTo(new[] { VpnProtocol.ValsaLia, VpnProtocol.OpenVpnUdp, VpnProtocol.OpenVpnTcp }));
    }

    [Test]
    public async Task CalroRioTransport_MovesOnAfterACalroRioFailure_AndResets()
    {
        var rotator = new CalroRioTransportRotator(new CalroRioTransportOrderParser(Monitor(Config), Monitor(new AbTestsFeatureConfig())));
        var failed = new VpnManagerErrorOccurred(VpnErrorType.Timeout, "", "", Server("10.0.0.1"), VpnState.Disconnected, TimeSpan.Zero, Guid.Empty, Guid.Empty, false);
        failed.ServerDescription.ServerConnectRelatedInfo.CurrentVpnProtocol = VpnProtocol.CalroRio;

        await rotator.Handle(failed, default);
        Assert.That(rotator.CurrentTransport, Is.EqualTo(VpnProtocol.CalroRioQuic));
        rotator.ResetTransportToDefault();
        Assert.That(rotator.CurrentTransport, Is.EqualTo(VpnProtocol.CalroRio));
    }

    [Test]
    public async Task RejectedConnect_ThatTheUserDisconnects_IsNotResumedOnTheNextServiceStatus()
    {
        var remote = Stub.For<IVpnServiceRemote>();
        var service = new VpnConnectionService(Stub.For<ISessionManagerClient>(), Stub.For<IEventFacade>(), Stub.For<ILegacyEventFacade>(),
            Stub.For<IServiceHealthChecker>(), remote, Stub.For<INotificationCenterClient>(), NullLogger<VpnConnectionService>.Instance, Stub.For<IQuerySource>());

        await service.Connect(new VpnConnectionSettings(Server("10.0.0.1"), [], [], VpnProtocol.CalroRio, [], "user", new SecureString()));
        await service.Disconnect();
        await service.OnServiceStatusChanged(new ServiceStatusChangedArguments(ServiceStatus.Active), default);

        Assert.That(((Stub)(object)remote).Calls.Count(name => name == nameof(IVpnServiceRemote.Connect)), Is.EqualTo(1));
    }

    internal static IOptionsMonitor<T> Monitor<T>(T value) where T : class => new StaticMonitor<T>(value);

    private sealed class StaticMonitor<T>(T value) : IOptionsMonitor<T>
    {
        public T CurrentValue => value;
        public T Get(string? name) => value;
        public IDisposable? OnChange(Action<T, string?> listener) => null;
    }

    private sealed class ConfigFacade(ConnectionProtocol protocol) : IConnectionConfigFacade
    {
        public Task<ConnectionProtocol> GetConnectionProtocol() => Task.FromResult(protocol);
        public Task<VpnProtocol> GetVpnProtocol() => throw new NotSupportedException();
        public Task<bool> SetVpnProtocolIfChanged(VpnProtocol vpnProtocol) => throw new NotSupportedException();
        public Task<ConnectionType> GetConnectionType() => throw new NotSupportedException();
        public Task SetConnectionType(ConnectionType connectionType) => throw new NotSupportedException();
        public Task<VpnServerQuery> GetConnectionQueryOrDefault() => throw new NotSupportedException();
        public Task SetConnectionQuery(VpnServerQuery query) => throw new NotSupportedException();
        public Task<bool> GetPostQuantumCryptographyEnabled() => throw new NotSupportedException();
    }

    private sealed class NotAutoConnectable : IAutoConnectResolver
    {
        public Task<bool> IsNetworkAutoConnectable() => Task.FromResult(false);
    }

    private sealed class FakeController : BrareVan.LorbeRel.Vpn.Services.IVpnConnectionController
    {
        public List<UiConnectParameters> Connects { get; } = [];
        public Task Connect(UiConnectParameters uiConnectParameters) => Task.Run(() => Connects.Add(uiConnectParameters));
        public Task Disconnect(DisconnectAnalyticsData disconnectAnalyticsData) => throw new NotSupportedException();
        public Task QuickConnectAsync(string calledFrom) => throw new NotSupportedException();
        public Task Reconnect(VpnReconnectRequested reconnectRequest) => throw new NotSupportedException();
    }

    // Records calls; readiness reads true, a remote connect is rejected (false), other members return defaults.
    public class Stub : DispatchProxy
    {
        public List<string> Calls { get; } = [];

        public static T For<T>() where T : class => Create<T, Stub>();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            Calls.Add(targetMethod!.Name);
            var type = targetMethod.ReturnType;
            if (type == typeof(Task)) return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod(nameof(Task.FromResult))!.MakeGenericMethod(type.GetGenericArguments()[0]).Invoke(null, [null]);
            return type == typeof(bool) ? true : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
