using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Tokens;
using BrareVan.LorbeRel.Security.Tokens.Renewal;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Core.Messages.DeepLink;

namespace BrareVan.LorbeRel.Security.Tests;

public class SecurityTests
{
    private SignInServer _server = null!;

    [SetUp]
    public async Task StartServer()
    {
        _server = new SignInServer();
        await _server.Start();
    }

    [TearDown]
    public ValueTask StopServer() => _server.DisposeAsync();

    /// <summary>The "browser": opens the login page and hands back the callback deep link it ends on.</summary>
    internal static async Task<Uri> Browser(string url)
    {
        using var http = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, c, _, _) => c!.Thumbprint == SignInServer.Certificate.Thumbprint });
        return new Uri(await http.GetStringAsync(url));
    }

    internal static async Task SignIn(ILifetimeScope app)
    {
        var login = await app.Resolve<ILoginProcessor>().ResolveLogin();
        var callback = await Browser(login.Url);
        app.Resolve<IRequireExchangeToken>().SetExchangeToken(System.Web.HttpUtility.ParseQueryString(callback.Query)["exchange_token"]!);
        Assert.That((await app.Resolve<IAuthentificationResolver>().ResolveAuthentication()).Success, Is.True);
    }

    [Test]
    public async Task BrowserLogin_StoresToken_RenewsItBeforeExpiry_AndLogsOut()
    {
        await using var app = Composition.Build();
        await SignIn(app);

        var tokens = app.Resolve<ITokenService>();
        var first = await tokens.GetCurrent(CancellationToken.None);
        Assert.That(first.IsValid && _server.Tokens.ContainsKey(first.AccessToken), Is.True);

        await app.Resolve<PeriodicTokenRenewer>().Execute(CancellationToken.None);
        var renewed = await tokens.GetCurrent(CancellationToken.None);
        Assert.That(renewed.AccessToken, Is.Not.EqualTo(first.AccessToken));
        Assert.That(await app.Resolve<ITokenValidator>().IsCurrentTokenValid(CancellationToken.None), Is.True);

        await app.Resolve<ILorbeRelAuthorizer>().UnAuthorize();
        await app.Resolve<IUserTokenProvider>().RemoveTokenInfoAsync();
        Assert.That(_server.Tokens.ContainsKey(renewed.AccessToken), Is.False);
        Assert.That((await tokens.GetCurrent(CancellationToken.None)).IsEmpty, Is.True);
    }

    [Test]
    public async Task TokenFarFromExpiry_IsNotRenewed()
    {
        _server.TokenLifetime = TimeSpan.FromHours(2);
        await using var app = Composition.Build();
        await SignIn(app);
        var tokens = app.Resolve<ITokenService>();
        var first = await tokens.GetCurrent(CancellationToken.None);

        await app.Resolve<PeriodicTokenRenewer>().Execute(CancellationToken.None);

        Assert.That((await tokens.GetCurrent(CancellationToken.None)).AccessToken, Is.EqualTo(first.AccessToken));
    }

    [Test]
    public async Task UnknownExchangeToken_IsRefused_AndNothingIsStored()
    {
        await using var app = Composition.Build();
        await app.Resolve<ILoginProcessor>().ResolveLogin();
        app.Resolve<IRequireExchangeToken>().SetExchangeToken("forged");

        Assert.That((await app.Resolve<IAuthentificationResolver>().ResolveAuthentication()).Success, Is.False);
        Assert.That((await app.Resolve<ITokenService>().GetCurrent(CancellationToken.None)).IsEmpty, Is.True);
    }

    [Test]
    public async Task CurrentUser_IsReadFromTheUserDataApi_AndIsUnpaidUnlessTheServiceSaysSo()
    {
        await using var app = Composition.Build();
        await SignIn(app);
        var currentUser = app.Resolve<ICurrentUser>();

        var result = await app.Resolve<IUserDataRetriever>().GetCurrentUser();
        currentUser.SetUser(result.User!);
        Assert.That(currentUser.User.Email, Is.EqualTo("user@example.test"));
        Assert.That(currentUser.IsVpnSubscriptionActive(), Is.False);

        _server.Services = [new { id = 1, expires_at = DateTime.UtcNow.AddDays(30), service = new { id = 1, name = "VPN", identifier = "vpn" } }];
        currentUser.SetUser((await app.Resolve<IUserDataRetriever>().GetCurrentUser()).User!);
        Assert.That(currentUser.IsVpnSubscriptionActive(), Is.True);
    }

    [Test]
    public async Task DedicatedIpClaim_SyncsTheUsersDedicatedIpServersFromTheApi()
    {
        await using var app = Composition.Build();
        await SignIn(app);
        var currentUser = app.Resolve<ICurrentUser>();
        currentUser.SetUser((await app.Resolve<IUserDataRetriever>().GetCurrentUser()).User!);
        _server.Services = [new { id = 2, expires_at = DateTime.UtcNow.AddDays(30), service = new { id = 11, name = "Dedicated IP", identifier = "dedicated_ip" }, details = new { servers = new[] { new { id = 42 } } } }];

        using var stop = new CancellationTokenSource();
        app.Resolve<IEventBusInitializer>().Start(stop.Token);
        await app.Resolve<IEventFacade>().PublishAsync(new ClaimOnlinePurchaseDeepLinkCalled());
        for (var i = 0; i < 50 && currentUser.User.DedicatedIPServers.Length == 0; i++) await Task.Delay(100);

        Assert.That(currentUser.User.DedicatedIPServers.Select(s => s.Id), Is.EqualTo(new[] { 42 }));
        Assert.That(currentUser.User.Subscriptions.Select(s => s.ServiceType), Is.EqualTo(new[] { ServiceType.DedicatedIP }));
    }

    [Test]
    public async Task DataConsent_IsSavedAndReadBack()
    {
        var registry = new InMemoryRegistryManager();
        await using (var app = Composition.Build(registry))
        {
            Assert.That(app.Resolve<IDataConsentService>().Consent, Is.EqualTo(DataConsent.Undefined));
            await app.Resolve<IDataConsentService>().Store(new PrivacyPreferences { Consent = DataConsent.EssentialOnly, Timestamp = DateTimeOffset.UtcNow });
        }

        await using var restarted = Composition.Build(registry);
        Assert.That(restarted.Resolve<IDataConsentService>().Consent, Is.EqualTo(DataConsent.EssentialOnly));
    }

    /// <summary> The only test that fails when saving the token's renew date throws (sign-in swallows it). </summary>
    [TestCase(0)]
    [TestCase(2)]
    public async Task Token_IsSavedAndReadBack(int offsetHours)
    {
        await using var app = Composition.Build();
        var token = new Token("access", "renewal", DateTimeOffset.UtcNow.AddHours(1).ToOffset(TimeSpan.FromHours(offsetHours)));

        await app.Resolve<ITokenStorage>().SetToken(token);

        Assert.That(await app.Resolve<ITokenStorage>().GetToken(), Is.EqualTo(token));
    }
}
