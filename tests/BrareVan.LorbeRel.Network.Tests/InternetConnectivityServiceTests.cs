using Autofac;
using BrareVan.LorbeRel.Network.Contracts;
using System.Net;
using System.Net.Sockets;
using BrareVan.LorbeRel.Network.ConnectivityChecks;
using BrareVan.LorbeRel.Network.Contracts.Settings;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.Network.Tests;

public class InternetConnectivityServiceTests
{
    private HttpListener _endpoint = null!;
    private string _url = null!;

    [SetUp]
    public void StartEndpoint()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/connecttest.txt/";
        probe.Stop();
        _endpoint = new HttpListener();
        _endpoint.Prefixes.Add(_url);
        _endpoint.Start();
        _ = Task.Run(async () =>
        {
            while (_endpoint.IsListening)
            {
                var context = await _endpoint.GetContextAsync();
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        });
    }

    [TearDown]
    public void StopEndpoint() => _endpoint.Close();

    [Test]
    public async Task DesktopComposition_ChecksReportOnline_ThenOffline()
    {
        // Every check of the module points at this machine; loopback always answers a ping, so the ping doesn't decide.
        using var app = DesktopComposition.Build(s => s.Configure<NetworkConnectionFeatureConfig>(c => c.IsPingAffectingNoNetVerdict = false)
            .Configure<NetworkFeatureConfig>(c => (c.ThirdPartyInternetConnectivityServiceUrl, c.NoNetDetectionEndpoint, c.ServerForPingCheck) = (_url, _url, "127.0.0.1")));
        var service = app.Resolve<IInternetConnectivityService>();

        Assert.That(await service.GetConnectionStatus(), Is.True);
        _endpoint.Stop();
        Assert.That(await service.GetConnectionStatus(), Is.False);
    }

    [Test]
    public async Task DisabledThirdPartyCheck_GivesNoVerdict_AndTheQaValueOverridesTheChecks()
    {
        var provider = new ServiceCollection().AddLogging().AddHttpClient()
            .Configure<NetworkFeatureConfig>(c => c.ThirdPartyNonetCheckEnabled = false)
            .Configure<NetworkConnectionFeatureConfig>(c => c.IsNoNetDeveloperAnalyticsEnabled = false)
            .BuildServiceProvider();
        // The own-API check and analytics are not reached by GetConnectionStatus with analytics off.
        var service = new InternetConnectivityService([ActivatorUtilities.CreateInstance<ThirdPartyUrlCheck>(provider)], null!,
            provider.GetRequiredService<ILogger<InternetConnectivityService>>(), null!, provider.GetRequiredService<IOptionsMonitor<NetworkConnectionFeatureConfig>>());
        Assert.That(await service.GetConnectionStatus(), Is.False);

        service.SetCurrentQaStatus(true);
        Assert.That(await service.GetConnectionStatus(), Is.True);
    }
}
