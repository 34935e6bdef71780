using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Infrastructure.InAppNotifications;
using BrareVan.LorbeRel.Mqtt.Extensions;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.History;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Infrastructure.Api;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MQTTnet;
using MQTTnet.Server;

namespace BrareVan.LorbeRel.Notifications.Tests;

public class NotificationCenterClientTests
{
    private static readonly string Root = Directory.CreateTempSubdirectory("nc").FullName;
    private static readonly X509Certificate2 BrokerCertificate = CreateCertificate();
    private MqttServer _broker = null!;
    private int _port;
    private readonly List<string> _subscribed = [];
    private readonly List<string> _published = [];
    private readonly List<string> _optInsAsked = [];
    private WebApplication _api = null!;

    [OneTimeSetUp]
    public void PointAppDataAtTemp()
    {
        Environment.SetEnvironmentVariable("LORBEREL_PATHS_ROOT", Root);
        Directory.CreateDirectory(BrareVan.Liberation.Configuration.ApplicationPaths.LocalAppData);
    }

    [SetUp]
    public async Task StartBroker()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _broker = new MqttServerFactory().CreateMqttServer(new MqttServerOptionsBuilder().WithoutDefaultEndpoint().WithEncryptedEndpoint()
            .WithEncryptedEndpointBoundIPAddress(IPAddress.Loopback).WithEncryptedEndpointPort(_port).WithEncryptionCertificate(BrokerCertificate).Build());
        _broker.ClientSubscribedTopicAsync += e => { lock (_subscribed) _subscribed.Add(e.TopicFilter.Topic); return Task.CompletedTask; };
        _broker.InterceptingPublishAsync += e => { lock (_published) _published.Add(e.ApplicationMessage.Topic + " " + e.ApplicationMessage.ConvertPayloadToString()); return Task.CompletedTask; };
        await _broker.StartAsync();

        // Stand-in for the notification-center API: answers the opt-in with credentials for the local broker, for the user id it was sent.
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(BrokerCertificate)));
        _api = builder.Build();
        _api.MapPost("/v1/notifications/tokens", async (HttpRequest request) =>
        {
            var appUserId = (await System.Text.Json.JsonDocument.ParseAsync(request.Body)).RootElement.GetProperty("app_user_id").GetString()!;
            lock (_optInsAsked) _optInsAsked.Add(appUserId);
            return Results.Json(new Dictionary<string, object> { ["endpoint"] = $"mqtts://127.0.0.1:{_port}", ["username"] = appUserId, ["password"] = "p", ["expires_in"] = 3600 });
        });
        await _api.StartAsync();
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{new Uri(_api.Urls.First()).Port}");
    }

    [TearDown]
    public async Task StopBroker()
    {
        await _broker.StopAsync();
        _broker.Dispose();
        await _api.DisposeAsync();
    }

    [Test]
    public async Task Logged_in_user_subscribes_to_computed_tags_and_stores_each_notice_once()
    {
        await using var sp = Services();
        var client = sp.GetRequiredService<NotificationCenterClient>();
        var received = new List<string>();
        client.NotificationCenterMessageReceived += (_, e) => received.Add(e.Payload.Message.Data.Metadata!.MessageId!);
        await client.OnBeforeStartup();
        var user = new User(7, new UserVpnCredentials("u", new SecureString(), null), "user@example.com", [], "user@example.com", "uuid-7");

        await client.OnUserChanged(user, CancellationToken.None);
        await Until(() => _subscribed.Contains("windows"));
        var target = await sp.GetRequiredService<IUniqueMachineUserIdGenerator>().GetUniqueAppUserId(user);
        var id = Guid.NewGuid().ToString();
        await PublishUntilStored(sp, id, target);
        var other = Guid.NewGuid().ToString();
        await Publish("windows", other, "someone-else");
        var delivered = _published.Count(p => p.StartsWith("delivered"));
        await Publish("windows", id, target);
        await Until(() => _published.Count(p => p.StartsWith("delivered")) >= delivered + 1);

        Assert.That(_subscribed, Is.SupersetOf(new[] { "windows", System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString().ToLowerInvariant(), "topic-from-another-module" }));
        Assert.That(_optInsAsked, Does.Contain(target));
        Assert.That(received, Is.EqualTo(new[] { id }));
        Assert.That(sp.GetRequiredService<INotificationCenterHistory>().Get().Where(h => h.Id.ToString() is var i && (i == id || i == other)).Select(h => (h.Id.ToString(), h.Topic, h.Tracked)),
            Is.EqualTo(new[] { (id, "windows", AckTrackTypes.Delivered) }));
    }

    [Test]
    public async Task Repeat_of_a_notice_the_user_acted_on_sends_the_user_ack_again()
    {
        await using var sp = Services();
        var client = sp.GetRequiredService<NotificationCenterClient>();
        await client.OnBeforeStartup();
        var user = new User(8, new UserVpnCredentials("u", new SecureString(), null), "other@example.com", [], "other@example.com", "uuid-8");
        await client.OnUserChanged(user, CancellationToken.None);
        await Until(() => _subscribed.Contains("windows"));
        var target = await sp.GetRequiredService<IUniqueMachineUserIdGenerator>().GetUniqueAppUserId(user);
        var id = Guid.NewGuid().ToString();

        await PublishUntilStored(sp, id, target);
        client.SendUserAck(id, AckTrackTypes.Clicked);
        await Until(() => sp.GetRequiredService<INotificationCenterHistory>().GetById(Guid.Parse(id))!.Tracked == AckTrackTypes.Clicked);
        await Publish("windows", id, target);

        await Until(() => _published.Count(p => p.StartsWith("ack ")) >= 2);
        Assert.That(_published.Where(p => p.StartsWith("ack ")), Has.All.Contains("\"track_type\":\"clicked\""));
    }

    [Test]
    public async Task User_replaced_by_another_signed_in_user_gets_an_opt_in_of_their_own()
    {
        await using var sp = Services();
        var client = sp.GetRequiredService<NotificationCenterClient>();
        var second = new User(11, new UserVpnCredentials("u", new SecureString(), null), "second@example.com", [], "second@example.com", "uuid-11");
        await client.OnUserChanged(new User(10, new UserVpnCredentials("u", new SecureString(), null), "first@example.com", [], "first@example.com", "uuid-10"), CancellationToken.None);

        await client.OnUserChanged(second, CancellationToken.None);

        Assert.That(_optInsAsked, Does.Contain(await sp.GetRequiredService<IUniqueMachineUserIdGenerator>().GetUniqueAppUserId(second)));
    }

    [Test]
    public async Task Received_notice_is_handed_to_the_processors_and_kept_as_an_in_app_notification()
    {
        await using var sp = Services(s => s.AddEventBus(bus => bus.AddDefaultQueue())
            .AddSingleton(DispatchProxy.Create<ICurrentUser, SignedIn>())
            .AddSingleton<IInAppNotificationRepository, InAppNotificationRepository>()
            .AddSingleton<IInAppNotificationService, InAppNotificationService>()
            .AddSingleton<IInAppNotificationPresenter, InAppNotificationPresenter>()
            .AddSingleton<INotificationProcessor, KeepInApp>()
            .AddSingleton<NotificationCenterMessageDispatcher>());
        var client = sp.GetRequiredService<NotificationCenterClient>();
        await client.OnBeforeStartup();
        await sp.GetRequiredService<NotificationCenterMessageDispatcher>().OnBeforeStartup();
        await client.OnUserChanged(SignedIn.User, CancellationToken.None);
        await Until(() => _subscribed.Contains("windows"));
        var id = Guid.NewGuid().ToString();

        await PublishUntilStored(sp, id, await sp.GetRequiredService<IUniqueMachineUserIdGenerator>().GetUniqueAppUserId(SignedIn.User));

        var inApp = sp.GetRequiredService<IInAppNotificationService>();
        await Until(() => inApp.GetNotifications().Any(n => n.MessageId == id));
        Assert.That(inApp.GetNotifications().Where(n => n.MessageId == id).Select(n => (n.Origin, n.UserId)), Is.EqualTo(new[] { (NotificationOrigin.NotificationCenter, 9) }));
    }

    // The client may still be reconnecting (opt-ins race at login), so the first notice is sent until it lands.
    private async Task PublishUntilStored(IServiceProvider sp, string id, string target)
    {
        var history = sp.GetRequiredService<INotificationCenterHistory>();
        for (var i = 0; i < 50 && history.GetById(Guid.Parse(id)) is null; i++)
        {
            await Publish("windows", id, target);
            await Task.Delay(200);
        }
    }

    private async Task Publish(string topic, string messageId, string targetUid) => await _broker.InjectApplicationMessage(new InjectedMqttApplicationMessage(
        new MqttApplicationMessageBuilder().WithTopic(topic)
            .WithPayload(Encoding.UTF8.GetBytes($"{{\"message\":{{\"data\":{{\"metadata\":{{\"message_id\":\"{messageId}\",\"target_uid\":\"{targetUid}\"}}}}}}}}")).Build()));

    private static async Task Until(Func<bool> condition)
    {
        for (var i = 0; i < 100 && !condition(); i++) await Task.Delay(100);
        Assert.That(condition(), Is.True);
    }

    // Joined as NotificationsModule.AddNotifications joins them (its WPF registrations left aside).
    private AutofacServiceProvider Services(Action<IServiceCollection>? more = null)
    {
        var services = new ServiceCollection().AddLogging().AddPeriodicTasks(Root)
            .AddSingleton<IUniqueMachineUserIdGenerator, UniqueMachineUserIdGenerator>()
            .AddSingleton<INotificationCenterHistory, NotificationCenterHistory>()
            .AddSingleton<NotificationCenterClient>()
            .AddSingleton<INotificationCenterPeriodicTaskDurationProvider, NotificationCenterPeriodicTaskDurationProvider>()
            .AddMqtt()
            .AddSingleton<IMqttSubscriptionTagProvider, NotificationCenterSubscriptionTags>()
            .AddSingleton<INotificationSubscriptionTopicProvider, PlatformTagProvider>()
            .AddSingleton<INotificationSubscriptionTopicProvider>(new OtherModuleTopics())
            .ConfigureMqttCertificateValidation<BrokerCertificateValidator>()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddHttpProcessor(_ => { })
            .AddTokenProvider<Tokens>()
            .AddCertificateValidator<PinnedCertificate>()
            .AddSingleton<INotificationCenterApiClient, NotificationCenterApiClient>();
        more?.Invoke(services);
        var builder = new ContainerBuilder();
        builder.Populate(services);
        return new AutofacServiceProvider(builder.Build());
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }

    private sealed class BrokerCertificateValidator : IMqttCertificateValidator
    {
        public bool IsValid(X509Chain chain, SslPolicyErrors sslPolicyErrors, string host) =>
            chain.ChainElements[0].Certificate.Thumbprint == BrokerCertificate.Thumbprint;
    }

    private sealed class OtherModuleTopics : INotificationSubscriptionTopicProvider
    {
        public Task<string[]> GetTopics() => Task.FromResult(new[] { "topic-from-another-module", "windows" });
    }

    private sealed class Tokens : ITokenProvider
    {
        public Task<AuthorizationToken> Get(CancellationToken ct) => Task.FromResult(new AuthorizationToken("abc", "renew", DateTimeOffset.UtcNow.AddHours(1)));
        public Task<ErrorType> TryRenew(AuthorizationToken current, CancellationToken ct) => Task.FromResult(ErrorType.NoError);
    }

    private sealed class PinnedCertificate : IHttpCertificateValidator
    {
        public bool IsValid(HttpCertificateValidationData data) => data.Certificate.GetCertHashString() == BrokerCertificate.Thumbprint;
    }

    private sealed class KeepInApp(IInAppNotificationPresenter presenter) : INotificationProcessor
    {
        public bool CanProcess(NotificationCenterPayload payload) => true;
        public Task Process(NotificationCenterPayload payload) => presenter.ProcessNotification(payload);
    }

    public class SignedIn : DispatchProxy
    {
        public static readonly User User = new(9, new UserVpnCredentials("u", new SecureString(), null), "in-app@example.com", [], "in-app@example.com", "uuid-9");
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name == "get_User" ? User : throw new NotSupportedException(method.Name);
    }

    private sealed class NoBlockedDomains : IBlockedDomainProvider
    {
        public IEnumerable<string> GetDomains() => [];
    }
}
