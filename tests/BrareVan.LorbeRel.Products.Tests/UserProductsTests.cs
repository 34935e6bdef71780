using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Products.Extensions;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions;
using BrareVan.LorbeRel.Security.Contracts.UserData;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Products.Tests;

/// <summary>
/// The product statuses fetched from a local products API, published, and turned into the user
/// bundle state and the product hub's password manager state.
/// </summary>
public class UserProductsTests
{
    private static readonly X509Certificate2 Certificate = CreateCertificate();
    private WebApplication _server = null!;
    private string _body = "";
    private string _provider = "";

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

    private class Purchases(UserProductsTests test) : IUserPurchasesProvider
    {
        public Task<UserPurchasesResult> GetUserPurchases(CancellationToken ct) => Task.FromResult(UserPurchasesResult.Ready(
        [
            new Purchase
            {
                Order = new Order(),
                Subscriptions = [new Subscription { Id = 3, Status = SubscriptionStatus.Active }],
                Payments = [new Payment { SubscriptionId = 3, Provider = test._provider, CreatedAt = DateTime.UtcNow }]
            }
        ]));
    }

    [OneTimeSetUp]
    public async Task StartServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, 0, l => l.UseHttps(Certificate)));
        _server = builder.Build();
        _server.MapGet("/v1/users/products", (HttpRequest request) =>
            request.Headers.Authorization == "Bearer token:abc" ? Results.Text(_body, "application/json") : Results.Unauthorized());
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("LORBEREL_API_DOMAINS", $"127.0.0.1:{new Uri(_server.Urls.First()).Port}");
    }

    [OneTimeTearDown]
    public Task StopServer() => _server.DisposeAsync().AsTask();

    private IServiceProvider Products()
    {
        var provider = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSingleton(TimeProvider.System)
            .AddEventBus(bus => bus.AddDefaultQueue().AddUiQueue(() => new SynchronizationContext()))
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddHttpProcessor(_ => { })
            .AddTokenProvider<Tokens>()
            .AddCertificateValidator<PinnedCertificate>()
            .AddSingleton<IUserPurchasesProvider>(new Purchases(this))
            .AddUserProducts()
            .BuildServiceProvider();
        provider.GetRequiredService<IEventBusInitializer>().Start(CancellationToken.None);
        return provider;
    }

    private static async Task<T> Eventually<T>(Func<T> read, Func<T, bool> done)
    {
        for (var i = 0; i < 100 && !done(read()); i++)
        {
            await Task.Delay(50);
        }

        return read();
    }

    [TestCase("vpn", "app_store", UserProductBundle.Vpn, true, TestName = "A VPN bundle billed through an app store")]
    [TestCase("vpn", "credit_card", UserProductBundle.Vpn, false, TestName = "A VPN bundle billed directly")]
    [TestCase("complete", "app_store", UserProductBundle.Complete, false, TestName = "Other bundles leave billing unresolved")]
    public async Task ProductStatuses_FromTheApi_SetTheBundleAndProductHubState(string bundle, string provider, UserProductBundle expected, bool appBilled)
    {
        _body = $$"""{"products":[{"product_name":"evrilix","plan_type":"paid","active_service":true}],"expires_at":{{DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds()}},"upgrade_cta":"{{bundle}}"}""";
        _provider = provider;
        var products = Products();

        await products.GetRequiredService<IUserProductStatusChecker>().UpdateUserProductStatus(CancellationToken.None);

        var state = await Eventually(() => products.GetRequiredService<IUserBundleStateProvider>().GetState(),
            s => s.Bundle == expected && s.IsAppBilled == appBilled);
        Assert.That(state, Is.EqualTo(new UserBundleState(expected, appBilled)));
        var evriLix = await Eventually(() => products.GetRequiredService<IEvriLixSubscriptionState>(), s => s.IsPaid);
        Assert.That(evriLix is { IsPaid: true, IsActive: true });
    }

    [Test]
    public async Task FailedRequest_PublishesNothing()
    {
        _body = "not json";
        var products = Products();

        await products.GetRequiredService<IUserProductStatusChecker>().UpdateUserProductStatus(CancellationToken.None);
        await Task.Delay(300);

        Assert.That(products.GetRequiredService<IUserBundleStateProvider>().GetState().Bundle, Is.EqualTo(UserProductBundle.Unknown));
    }

    private static X509Certificate2 CreateCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        return X509CertificateLoader.LoadPkcs12(cert.Export(X509ContentType.Pfx), null);
    }
}
