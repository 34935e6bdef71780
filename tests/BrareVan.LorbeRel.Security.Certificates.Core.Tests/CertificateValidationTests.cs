using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Pdp;
using BrareVan.LorbeRel.JalnoTec.Certificates;
using BrareVan.LorbeRel.Security.Certificates.Contracts;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Tests;

public class CertificateValidationTests
{
    private const string Domain = "api.test.local";
    private readonly PinProvider _pins = new();
    private ServiceProvider _provider = null!;

    [SetUp]
    public void SetUp()
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddEventBus(_ => { })
            .AddSingleton<IEventTarget, NoEvents>()
            .AddSingleton<IPublicKeyPinProvider>(_pins)
            .AddFendato(new ConfigurationBuilder().Build())
            .AddCertificates();
        _provider = services.BuildServiceProvider();
    }

    [TearDown]
    public void TearDown() => _provider.Dispose();

    [Test]
    public void ChainIsAcceptedWhenPinnedAndRejectedWhenUnpinnedOrExpired()
    {
        using var root = CreateCa("CN=Test Root");
        using var otherRoot = CreateCa("CN=Other Root");
        using var leaf = CreateLeaf(root, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        using var expired = CreateLeaf(root, DateTimeOffset.UtcNow.AddDays(-30), DateTimeOffset.UtcNow.AddDays(-1));
        using var foreign = CreateLeaf(otherRoot, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        var repository = _provider.GetRequiredService<ICertificatesRepository>();
        repository.TrustCertificate(root);
        _pins.Fingerprints = [SHA256.HashData(root.PublicKey.ExportSubjectPublicKeyInfo())];
        var validator = _provider.GetRequiredService<ICertificateValidator>();

        Assert.That(validator.AreSslCertificatesValid(Request(leaf, root, SslPolicyErrors.None)), Is.True);
        Assert.That(validator.AreSslCertificatesValid(Request(foreign, otherRoot, SslPolicyErrors.None)), Is.False);
        Assert.That(repository.Certificates[otherRoot.Thumbprint].IsTrusted, Is.False);
        Assert.That(validator.AreSslCertificatesValid(Request(expired, root, SslPolicyErrors.RemoteCertificateChainErrors)), Is.False);
    }

    [Test]
    public void PeerChain_WithAPinnedRoot_IsRejectedWhenExpired()
    {
        using var root = CreateCa("CN=Test Root");
        using var leaf = CreateLeaf(root, DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(30));
        using var expired = CreateLeaf(root, DateTimeOffset.UtcNow.AddDays(-30), DateTimeOffset.UtcNow.AddDays(-1));
        _pins.Fingerprints = [SHA256.HashData(root.PublicKey.ExportSubjectPublicKeyInfo())];
        var validator = _provider.GetRequiredService<IPeerCertificateValidator>();

        Assert.That(validator.IsValid(new PeerCertificateValidationData(Domain, "https://" + Domain, [leaf.RawData, root.RawData])), Is.True);
        Assert.That(validator.IsValid(new PeerCertificateValidationData(Domain, "https://" + Domain, [expired.RawData, root.RawData])), Is.False);
    }

    [Test]
    public async Task AppHttpClient_ReachesALocalServer_ThroughTheCertificateHandler()
    {
        using var listener = new HttpListener();
        var port = Random.Shared.Next(20000, 60000);
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var served = listener.GetContextAsync().ContinueWith(context => { context.Result.Response.StatusCode = 204; context.Result.Response.Close(); });
        // As the app composes it: the pin provider of 100 (the native library's stand-in here) behind the handler.
        await using var app = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddEventBus(_ => { })
            .AddSingleton<IEventTarget, NoEvents>()
            .AddFendato(new ConfigurationBuilder().Build())
            .AddCertificates()
            .AddHttpProcessor(_ => { })
            .BuildServiceProvider();

        using var response = await app.GetRequiredService<IHttpClientFactory>().CreateClient("http_processor").GetAsync($"http://127.0.0.1:{port}/");

        await served;
        Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.NoContent));
    }

    private static ValidationRequest Request(X509Certificate2 leaf, X509Certificate2 root, SslPolicyErrors errors)
    {
        var chain = new X509Chain();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(root);
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        chain.Build(leaf);
        return new ValidationRequest(chain, errors, Domain, "https://" + Domain);
    }

    private static X509Certificate2 CreateCa(string name)
    {
        var request = new CertificateRequest(name, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign, true));
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-60), DateTimeOffset.UtcNow.AddDays(365));
    }

    private static X509Certificate2 CreateLeaf(X509Certificate2 issuer, DateTimeOffset from, DateTimeOffset to)
    {
        var request = new CertificateRequest("CN=" + Domain, RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var serial = RandomNumberGenerator.GetBytes(8);
        return request.Create(issuer, from, to, serial);
    }

    private sealed class PinProvider : IPublicKeyPinProvider
    {
        public byte[][] Fingerprints { get; set; } = [];

        public DomainPins GetDomainPins(DomainPinRequest request) => new()
        {
            Domains = [new DomainPin { Domain = Domain, Fingerprints = Fingerprints, Expiration = DateTimeOffset.UtcNow.AddDays(1) }]
        };

        public void FlushCache()
        {
        }
    }

    private sealed class NoEvents : IEventTarget
    {
        public void Subscribe<T>(Func<T, Task> handler) { }
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler) { }
        public void Unsubscribe<T>(Func<T, Task> handler) { }
        public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) { }
    }
}
