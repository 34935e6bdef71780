using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using BrareVan.LorbeRel.DarkWebMonitor.Services;
using BrareVan.LorbeRel.DarkWebMonitor.Services.Api;
using BrareVan.LorbeRel.DarkWebMonitor.Services.NotificationCenter;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.DarkWebMonitor.Tests;

/// <summary>
/// The manager over the real API client and HTTP processor, against a local breach-scanner server.
/// </summary>
public class DarkWebMonitorTests
{
    private static readonly X509Certificate2 Certificate = CreateCertificate();
    private WebApplication _server = null!;
    private int _monitoredEmails;
    private int _enableCalls;

    private class Tokens : ITokenProvider
    {
        public Task<AuthorizationToken> Get(CancellationToken ct) => Task.FromResult(new AuthorizationToken("abc", "renew", DateTimeOffset.UtcNow.AddHours(1)));
        public Task<ErrorType> TryRenew(AuthorizationToken current, CancellationToken ct) => Task.FromResult(ErrorType.NoError);
    }

    private class PinnedCertificate : IHttpCertificateValidator
    {
        public bool IsValid(HttpCertificateValidationData data) => data.Certificate.GetCertHashString() == Certificate.Thumbprint;
    }

    private class NoBlockedDomains : IBlockedDomainProvider
    {
        public IEnumerable<string> GetDomains() => [];
    }

    private class Access(bool available) : IDarkWebMonitorAccessStatus
    {
        public bool IsProUpgradeRequired => false;
        public bool IsProEnabledForUser => false;
        public bool IsFeatureAvailable => available;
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
        private Task Add(object? message) { Published.Add(message!); return Task.CompletedTask; }
    }

    private class Presenter : IPushNotificationPresenter
    {
        public readonly List<NotificationCenterPayload> Shown = [];
        public Task ProcessNotification(NotificationCenterPayload payload, NotificationAnalyticsEvent? toastActivatedAnalyticsEvent = null,
            NotificationAnalyticsEvent? actuallyPresentedAnalyticsEvent = null, NotificationAnalyticsEvent? defaultActionEventData = null,
            NotificationAnalyticsEvent? actionButtonEventData = null)
        {
            Shown.Add(payload);
            return Task.CompletedTask;
        }
    }

    private class Sandbox : ISandboxAssembliesCacheProvider
    {
        public string ExecutablePath => "/app/lorberel";
        public string EntryAssemblyDirectory() => "/app";
        public string EntryAssemblyVersion() => "1.0.0";
        public Version EntryAssemblyVersionObject() => new(1, 0, 0);
    }

    [OneTimeSetUp]
    public async Task StartServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate)));
        _server = builder.Build();
        // Enabling twice answers 409, which the client counts as enabled.
        _server.MapPost("/v1/breach-scanner/subscriptions/enable", () =>
        {
            _monitoredEmails = 1;
            return Interlocked.Increment(ref _enableCalls) == 1 ? Results.Ok() : Results.StatusCode(409);
        });
        _server.MapGet("/v1/breach-scanner/subscriptions/summary", () => Results.Text(
            $$$"""{"user_id":7,"primary_email":"a@b.c","subscriptions":{"email":{"total":1,"monitored":{{{_monitoredEmails}}},"breaches":2}},"total_unresolved_breaches":2,"total_unresolved":2}""",
            "application/json"));
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{new Uri(_server.Urls.First()).Port}");
    }

    [OneTimeTearDown]
    public Task StopServer() => _server.DisposeAsync().AsTask();

    private static DarkWebMonitorManager Manager(Events events, bool available = true)
    {
        var processor = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddHttpProcessor(_ => { })
            .AddTokenProvider<Tokens>()
            .AddCertificateValidator<PinnedCertificate>()
            .BuildServiceProvider()
            .GetRequiredService<IHttpRequestProcessor>();
        var adapter = new DarkWebMonitorApiAdapter(new UcpDarkWebMonitorApiClient(processor), NullLogger<DarkWebMonitorApiAdapter>.Instance);
        return new DarkWebMonitorManager(adapter, events, new Access(available));
    }

    private static NotificationCenterPayload LeakPush() => new()
    {
        Message = new Message
        {
            Data = new Data { Event = new Event { Type = InAppNotificationEventType.UcpPush8, Attributes = new Attributes { Url = "https://example.test/leaks", Cta = "Review" } } },
            UserNotification = new UserNotification { Title = "Leak found", Body = "Your email leaked" },
        },
    };

    [Test, Order(1)]
    public async Task TurningMonitoringOn_FetchesAndStoresTheBreachSummary_AndAnnouncesTheChange()
    {
        var events = new Events();
        var manager = Manager(events);

        Assert.That(await manager.TryEnableFeature(), Is.True);
        Assert.That(await manager.TryEnableFeature(), Is.True, "409 on a second enable counts as enabled");
        Assert.That(await manager.TryRefreshState(), Is.True);

        Assert.That(manager.CurrentState.EffectiveIsEnabled, Is.True);
        Assert.That(manager.CurrentState.Summary!.EmailBreaches, Is.EqualTo(2));
        Assert.That(manager.CurrentState.Summary.TotalUnresolvedBreaches, Is.EqualTo(2));
        Assert.That(events.Published.Select(e => e.GetType()), Is.EqualTo(new[] { typeof(DarkWebMonitorStateUpdated), typeof(NotificationCenterResubscribed) }));

        Assert.That(await manager.TryForceRefreshState(), Is.False, "an unchanged summary publishes nothing");
        Assert.That(events.Published, Has.Count.EqualTo(2));
    }

    [Test]
    public async Task WithoutTheFeature_TheStateIsDisabledWithoutCallingTheApi()
    {
        var manager = Manager(new Events(), available: false);

        Assert.That(await manager.TryRefreshState(), Is.True);
        Assert.That(manager.CurrentState.EffectiveIsEnabled, Is.False);
        Assert.That(manager.CurrentState.Summary, Is.Null);
        Assert.That(await manager.TryRefreshState(), Is.False, "a fresh state is not refetched");
    }

    [Test, Order(2)]
    public async Task LeakPush_IsShownAsToastOnlyWhileMonitoringIsOnAndThePillarIsOff()
    {
        var presenter = new Presenter();
        var config = new LorbeRelFeatureConfig { IsMonitorPillarEnabled = false };
        var processor = new DarkWebMonitorPushNotificationProcessor(presenter, new Sandbox(), Manager(new Events()),
            new StaticOptionsMonitor(config), NullLogger<DarkWebMonitorPushNotificationProcessor>.Instance);

        var push = LeakPush();
        Assert.That(processor.CanProcess(push), Is.True);
        await processor.Process(push);
        Assert.That(presenter.Shown, Has.Count.EqualTo(1));
        Assert.That(push.Message.UserNotification!.Actions!.Single().Url, Is.EqualTo("https://example.test/leaks"));
        Assert.That(push.Message.Data.Event!.Attributes!.Trusted, Is.True);

        var invalid = LeakPush();
        invalid.Message.UserNotification!.Title = null;
        await processor.Process(invalid);
        Assert.That(presenter.Shown, Has.Count.EqualTo(1), "a payload without a title is dropped");

        config.IsMonitorPillarEnabled = true;
        Assert.That(processor.CanProcess(LeakPush()), Is.False, "the Monitor pillar (116) takes the pushes");
    }

    private class StaticOptionsMonitor(LorbeRelFeatureConfig value) : IOptionsMonitor<LorbeRelFeatureConfig>
    {
        public LorbeRelFeatureConfig CurrentValue => value;
        public LorbeRelFeatureConfig Get(string? name) => value;
        public IDisposable? OnChange(Action<LorbeRelFeatureConfig, string?> listener) => null;
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }
}
