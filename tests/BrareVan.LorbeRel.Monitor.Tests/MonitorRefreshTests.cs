using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Monitor.Data;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;
using BrareVan.LorbeRel.Monitor.NotificationCenter;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Monitor.Services;
using BrareVan.LorbeRel.Network.Contracts.CurrentNetwork;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Application;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Monitor.Tests;

/// <summary>
/// The refresh scheduler on the real periodic tasks (037), the manager and the state resolver, over a
/// breach-scanner client that answers from the test.
/// </summary>
public class MonitorRefreshTests
{
    private class Api : IMonitorApiClient
    {
        public int Calls;
        public bool Fail;
        public int Breaches = 3;

        public Task<MonitorSubscriptionSummaryContract> GetSubscriptionSummary()
        {
            Interlocked.Increment(ref Calls);
            return Task.FromResult(Fail ? null! : new MonitorSubscriptionSummaryContract
            {
                UserID = 7,
                Subscriptions = new() { Email = new() { Total = 1, Monitored = 1, Breaches = Breaches } },
                TotalUnresolvedBreaches = Breaches,
            });
        }

        public Task<bool> TryEnableSubscriptions() => Task.FromResult(true);
    }

    private class Access : IMonitorAccessStatus
    {
        public bool IsProEnabledForUser => false;
        public bool IsFeatureAvailable => true;
        public bool IsSummaryAvailable => true;
    }

    private class Events : IEventFacade
    {
        public readonly List<object> Published = [];
        public Task Publish<T>(T message, PublishOptions options, CancellationToken ct) => Add(message);
        public Task Publish<T>(T message, CancellationToken ct) => Add(message);
        public Task Publish<T>(T message) => Add(message);
        public Task PublishAsync<T>(T @event, CancellationToken token = default) => Add(@event);
        public void PublishAndForget<T>(T @event, CancellationToken token = default) => Add(@event);
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler, SubscriberOptions options) { }
        public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) { }
        private Task Add(object? message) { lock (Published) Published.Add(message!); return Task.CompletedTask; }
    }

    private class Host : ISystemEventBus, ICurrentNetwork
    {
        public event EventHandler<SystemPowerModes>? PowerModeChanged;
        public event EventHandler<NetworkChangedEventArgs>? NetworkChanged;
        public bool IsConnectedToWifi => true;
        public bool IsConnectedToEthernet => false;
        public bool IsConnectedToCellular => false;
        public Task<bool> IsConnectedToInternet(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsMelranexApiAvailable(CancellationToken ct) => Task.FromResult(true);
        public void Resume() => PowerModeChanged?.Invoke(this, SystemPowerModes.Resume);
        public void Reconnect() => NetworkChanged?.Invoke(this, new NetworkChangedEventArgs(NetworkType.None, NetworkState.Connected));
    }

    private class Clock : TimeProvider
    {
        public DateTimeOffset Now = DateTimeOffset.UtcNow;
        public override DateTimeOffset GetUtcNow() => Now;
    }

    private class Config(MonitorFeatureConfig value) : IOptionsMonitor<MonitorFeatureConfig>
    {
        public MonitorFeatureConfig CurrentValue => value;
        public MonitorFeatureConfig Get(string? name) => value;
        public IDisposable? OnChange(Action<MonitorFeatureConfig, string?> listener) => null;
    }

    private Api _api = null!;
    private Host _host = null!;
    private Clock _clock = null!;
    private MonitorFeatureConfig _config = null!;
    private MonitorManager _manager = null!;
    private MonitorRefreshScheduler _scheduler = null!;
    private ServiceProvider _provider = null!;

    [SetUp]
    public void Create()
    {
        (_api, _host, _clock, _config) = (new Api(), new Host(), new Clock(), new MonitorFeatureConfig());
        _provider = new ServiceCollection().AddLogging()
            .AddPeriodicTasks(Path.Combine(Path.GetTempPath(), "monitor-tests-" + Guid.NewGuid())).BuildServiceProvider();
        _manager = new MonitorManager(new MonitorApiAdapter(_api, NullLogger<MonitorApiAdapter>.Instance), new Events(), new Access());
        _scheduler = new MonitorRefreshScheduler(_manager, _provider.GetRequiredService<IPeriodicTaskFactory>(), new Config(_config),
            _host, _host, _clock, NullLogger<MonitorRefreshScheduler>.Instance);
    }

    [TearDown]
    public void Dispose()
    {
        _scheduler.Dispose();
        _provider.Dispose();
    }

    private static User LoggedIn() => new(7, new UserVpnCredentials("user", "secret".ToSecureString(), string.Empty), "user", []);

    private async Task WaitForCalls(int calls)
    {
        for (var i = 0; i < 200 && Volatile.Read(ref _api.Calls) < calls; i++)
        {
            await Task.Delay(20);
        }

        await Task.Delay(100);
        Assert.That(_api.Calls, Is.EqualTo(calls));
    }

    [Test]
    public async Task Login_RefreshesAtOnce_AndTheResolverReportsTheLeaks()
    {
        await _scheduler.OnUserChanged(LoggedIn(), CancellationToken.None);
        await WaitForCalls(1);

        var state = new MonitorStateResolver(_manager, new Access()).Resolve();
        Assert.That(state.Kind, Is.EqualTo(MonitorStateKind.DarkWebAlert));
        Assert.That(state.UnresolvedLeaksCount, Is.EqualTo(3));
        Assert.That(state.HasAlerts, Is.True);

        await _scheduler.OnUserChanged(LoggedIn(), CancellationToken.None);
        await WaitForCalls(1);

        _api.Breaches = 0;
        Assert.That(await _scheduler.RefreshNow(), Is.True);
        Assert.That(new MonitorStateResolver(_manager, new Access()).Resolve().Kind, Is.EqualTo(MonitorStateKind.Clean));
    }

    [Test]
    public async Task ResumeRefreshesOnlyStaleData_AndAReconnectRetriesAFailedFetchOncePerMinute()
    {
        await _scheduler.OnUserChanged(LoggedIn(), CancellationToken.None);
        await WaitForCalls(1);

        _host.Resume();
        await WaitForCalls(1);
        _clock.Now += MonitorRefreshScheduler.RefreshInterval;
        _host.Resume();
        await WaitForCalls(2);

        _api.Fail = true;
        await _scheduler.RefreshNow();
        Assert.That(_manager.CurrentData.FetchStatus, Is.EqualTo(FetchStatus.Failed));
        Assert.That(new MonitorStateResolver(_manager, new Access()).Resolve().IsRefreshFailed, Is.True);
        _host.Reconnect();
        _host.Reconnect();
        await WaitForCalls(4);
    }

    [Test]
    public async Task LogoutOrPillarOff_StopsFetching()
    {
        _config.IsMonitorPillarEnabled = false;
        Assert.That(await _scheduler.RefreshNow(), Is.False);
        Assert.That(_api.Calls, Is.Zero);

        _config.IsMonitorPillarEnabled = true;
        await _scheduler.OnUserChanged(LoggedIn(), CancellationToken.None);
        await WaitForCalls(1);
        await _scheduler.OnUserChanged(new UnknownUser(), CancellationToken.None);
        _clock.Now += MonitorRefreshScheduler.RefreshInterval;
        _host.Resume();
        await WaitForCalls(1);
    }

    private class Presenter : IPushNotificationPresenter, ISandboxAssembliesCacheProvider
    {
        public readonly List<(NotificationCenterPayload Payload, NotificationAnalyticsEvent? Default)> Shown = [];
        public Task ProcessNotification(NotificationCenterPayload payload, NotificationAnalyticsEvent? toastActivatedAnalyticsEvent = null,
            NotificationAnalyticsEvent? actuallyPresentedAnalyticsEvent = null, NotificationAnalyticsEvent? defaultActionEventData = null,
            NotificationAnalyticsEvent? actionButtonEventData = null)
        {
            Shown.Add((payload, defaultActionEventData));
            return Task.CompletedTask;
        }

        public string ExecutablePath => "/app/lorberel";
        public string EntryAssemblyDirectory() => "/app";
        public string EntryAssemblyVersion() => "1.0.0";
        public Version EntryAssemblyVersionObject() => new(1, 0, 0);
    }

    private static NotificationCenterPayload Alert(InAppNotificationEventType type) => new()
    {
        Message = new Message
        {
            Data = new global::LorbeRel.Core.Models.NotificationCenter.Contracts.Data { Event = new Event { Type = type, Attributes = new Attributes { Url = "https://example.test/alerts", Cta = "Review" } } },
            UserNotification = new UserNotification { Title = "Alert", Body = "Something leaked" },
        },
    };

    [Test]
    public async Task MonitorAlertPush_IsRefreshedThenShownWithItsSeverity_WhileThePillarIsOn()
    {
        var presenter = new Presenter();
        var processor = new MonitorPushNotificationProcessor(presenter, presenter, _manager, _scheduler, new Config(_config),
            NullLogger<MonitorPushNotificationProcessor>.Instance);

        var leak = Alert(InAppNotificationEventType.MonitorBreachAffectedAsset);
        Assert.That(processor.CanProcess(leak), Is.True);
        Assert.That(processor.CanProcess(Alert(InAppNotificationEventType.UcpPush8)), Is.False);
        await processor.Process(leak);
        await processor.Process(Alert(InAppNotificationEventType.MonitorBankAccountAlert));

        Assert.That(_api.Calls, Is.EqualTo(2), "each push refreshes the data first");
        Assert.That(presenter.Shown.Select(s => s.Default!.Value.Value), Is.EqualTo(new[] { "dwm_alert", "transaction_alert" }));
        Assert.That(leak.Message.UserNotification!.Actions!.Single().Url, Is.EqualTo("https://example.test/alerts"));

        _config.IsMonitorPillarEnabled = false;
        Assert.That(processor.CanProcess(Alert(InAppNotificationEventType.MonitorBreachAffectedAsset)), Is.False);
    }
}
