using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Devices;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Family.Storage;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Family.Tests;

/// <summary>
/// Family events queued in the SQLite store and sent by the reporter through the real API client to a local group service.
/// </summary>
public partial class FamilyEventsTests
{
    private static readonly X509Certificate2 Certificate = CreateCertificate();
    private WebApplication _server = null!;
    private readonly List<string> _bodies = [];
    private int _status = 200;
    private string _path = null!;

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

    private class Device : IFamilyDevice
    {
        public Task<string> GetId(CancellationToken cancellationToken) => Task.FromResult("dev-1");
    }

    private class LoggedIn : ICurrentUser
    {
        public User? User { get; } = new(7, new UserVpnCredentials("u", new System.Security.SecureString(), null), "u", []);
        public void SetUser(User user) { }
        public DedicatedIPServer[] DedicatedIpServers => [];
        public DedicatedServer[] DedicatedServers => [];
        public bool IsVpnSubscriptionExpired() => false;
        public bool IsServiceSubscriptionExpired(ServiceType service) => false;
        public bool IsNotYetActivatedVpnSubscription() => false;
        public bool IsLoggedIn() => true;
        public bool IsVpnSubscriptionActive() => true;
        public bool IsMeshnetSubscriptionActive() => false;
        public bool IsThreatProtectionSubscriptionActive() => false;
        public bool IsMonitorProSubscriptionActive() => false;
        public bool IsDarkWebMonitorSubscriptionActive() => false;
        public bool HasAnyActiveSubscription() => true;
        public bool IsStatusEqual(User user) => true;
        public bool IsNew() => false;
        public bool HasAnyVpnSubscription() => true;
        public bool ServiceIsAvailable(ServiceType service) => true;
    }

    [OneTimeSetUp]
    public async Task StartServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate)));
        _server = builder.Build();
        _server.MapPost("/v1/devices/{id}/events", async (HttpRequest request) =>
        {
            _bodies.Add(request.RouteValues["id"] + " " + await new StreamReader(request.Body).ReadToEndAsync());
            return Results.StatusCode(_status);
        });
        MapGroupsAndDevices();
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{new Uri(_server.Urls.First()).Port}");
    }

    [OneTimeTearDown]
    public Task StopServer() => _server.DisposeAsync().AsTask();

    [SetUp]
    public void Reset()
    {
        _bodies.Clear();
        _path = Path.Combine(Path.GetTempPath(), $"family-{Guid.NewGuid():N}.db");
    }

    private (FamilyEventReporter Reporter, FamilyEventStore Store) Reporter()
    {
        var store = new FamilyEventStore(new FamilyDatabase(_path, NullLogger<FamilyDatabase>.Instance));
        return (new FamilyEventReporter(store, new FamilyApiClient(Processor()), new Device(), new LoggedIn(), TimeProvider.System,
            NullLogger<FamilyEventReporter>.Instance), store);
    }

    private static IHttpRequestProcessor Processor()
    {
        return new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddHttpProcessor(_ => { })
            .AddTokenProvider<Tokens>()
            .AddCertificateValidator<PinnedCertificate>()
            .BuildServiceProvider()
            .GetRequiredService<IHttpRequestProcessor>();
    }

    [Test]
    public async Task ReportedEvents_AreSavedToSqlite_SentInOneBatch_AndRemovedOnceSent()
    {
        var (reporter, store) = Reporter();
        reporter.Report(new FamilyEvent(FamilyEventIdentifier.MaliciousWebsiteBlocked, new DateTimeOffset(2026, 3, 5, 10, 0, 0, TimeSpan.Zero), 4));
        reporter.Report(new FamilyEvent(FamilyEventIdentifier.MalwareKept, DateTimeOffset.UtcNow, null));
        Assert.That(store.Get(7), Has.Count.EqualTo(2));

        await reporter.SendPending(CancellationToken.None);

        Assert.That(_bodies, Has.Count.EqualTo(1));
        Assert.That(_bodies[0], Does.StartWith("dev-1 "));
        Assert.That(_bodies[0], Does.Contain("\"identifier\":\"malicious_website_blocked\",\"timestamp\":\"2026-03-05T10:00:00Z\",\"metadata\":{\"count\":4}"));
        Assert.That(_bodies[0], Does.Contain("\"identifier\":\"malware_kept\"").And.Not.Contain("\"count\":null"));
        Assert.That(store.Get(7), Is.Empty);
    }

    [TestCase(503, 1, TestName = "A temporary failure keeps the events for the next send")]
    [TestCase(400, 0, TestName = "A refused batch is dropped")]
    public async Task FailedSend(int status, int left)
    {
        _status = status;
        var (reporter, store) = Reporter();
        reporter.Report(new FamilyEvent(FamilyEventIdentifier.ScamAlert, DateTimeOffset.UtcNow, null));
        await reporter.SendPending(CancellationToken.None);
        _status = 200;
        Assert.That(store.Get(7), Has.Count.EqualTo(left));
    }

    [Test]
    public void Store_KeepsEventsPerUser_AndPrunesOldOnes()
    {
        var store = new FamilyEventStore(new FamilyDatabase(_path, NullLogger<FamilyDatabase>.Instance));
        var now = DateTimeOffset.UtcNow;
        store.Add(1, new QueuedFamilyEvent(Guid.NewGuid(), new FamilyEvent(FamilyEventIdentifier.ScamAlert, now, null)), now.AddDays(-10));
        store.Add(2, new QueuedFamilyEvent(Guid.NewGuid(), new FamilyEvent(FamilyEventIdentifier.ScamAlert, now, null)), now);
        Assert.That(store.Get(1), Has.Count.EqualTo(1));
        Assert.That(store.Prune(now.AddDays(-1)), Is.EqualTo(1));
        Assert.That(store.Clear(2), Is.EqualTo(1));
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
    }
}
