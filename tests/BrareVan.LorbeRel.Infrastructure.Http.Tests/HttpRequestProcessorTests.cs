using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.Http.Tests;

public record Answer(string Name);

/// <summary>
/// The processor against a local HTTPS server: the main domain refuses connections, the next one
/// answers 503 once and then 200.
/// </summary>
public class HttpRequestProcessorTests
{
    private static readonly X509Certificate2 Certificate = CreateCertificate();
    private WebApplication _server = null!;
    private int _calls;
    private string? _authorization;

    private class TestTokens : ITokenProvider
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

    [OneTimeSetUp]
    public async Task StartServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate)));
        _server = builder.Build();
        _server.MapGet("/v1/answer", (HttpContext context) =>
        {
            _authorization = context.Request.Headers.Authorization;
            return Interlocked.Increment(ref _calls) == 1 ? Results.StatusCode(503) : Results.Json(new Answer("ok"));
        });
        _server.MapGet("/v1/ping", () => Results.Ok());
        _server.MapGet("/v1/rejected", () => Results.StatusCode(401));
        await _server.StartAsync();
    }

    [OneTimeTearDown]
    public Task StopServer() => _server.DisposeAsync().AsTask();

    [Test]
    public async Task AuthorizedRequest_RotatesPastADeadDomainAndRetriesABusyOne()
    {
        var port = new Uri(_server.Urls.First()).Port;
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{FreePort()},127.0.0.1:{port}");
        var processor = CreateProcessor();

        var result = await processor.Execute<Answer>(HttpRequestCommandFactory.CreateAuthorized("v1/answer", HttpMethod.Get));

        Assert.That(result.IsSuccess, Is.True, result.ErrorType + " " + result.Exception);
        Assert.That(result.Data, Is.EqualTo(new Answer("ok")));
        Assert.That(_calls, Is.EqualTo(2));
        Assert.That(_authorization, Is.EqualTo("Bearer token:abc"));
        Assert.That(result.Properties.UsedUrl!.Port, Is.EqualTo(port));
        await processor.Execute(HttpRequestCommandFactory.CreateUnauthorized("v1/ping", HttpMethod.Get));
        Assert.That(result.Properties.UsedUrl.AbsolutePath, Is.EqualTo("/v1/answer"));
    }

    [Test]
    public async Task TokenThatTheServerRejects_IsReportedAsUnauthorized()
    {
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{new Uri(_server.Urls.First()).Port}");

        var result = await CreateProcessor().Execute(HttpRequestCommandFactory.CreateAuthorized("v1/rejected", HttpMethod.Get));

        Assert.That(result.IsUnauthorized, Is.True, result.ErrorType.ToString());
    }

    private static IHttpRequestProcessor CreateProcessor() => new ServiceCollection()
        .AddLogging()
        .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
        .AddSerialization()
        .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
        .AddHttpProcessor(_ => { })
        .AddTokenProvider<TestTokens>()
        .AddCertificateValidator<PinnedCertificate>()
        .BuildServiceProvider()
        .GetRequiredService<IHttpRequestProcessor>();

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
    }
}
