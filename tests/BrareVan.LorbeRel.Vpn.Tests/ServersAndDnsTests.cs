using BrareVan.LorbeRel.Vpn.DnsWhitelisting;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.Vpn.Tests;

public class ServersAndDnsTests
{
    private static ServerDescription Server(int id) => new() { ServerConnectRelatedInfo = { Id = id } };

    [Test]
    public async Task ServerDroppedFromTheCache_IsNoLongerPickedById()
    {
        var servers = new LastPickedServersRepository();
        servers.SetLastPickedServer(Server(1));
        servers.SetBackupServers([Server(2), Server(3)]);

        await servers.RemoveServerFromCache(2);

        Assert.That((await servers.Servers()).Select(s => s.ServerConnectRelatedInfo.Id), Is.EqualTo(new[] { 1, 3 }));
        Assert.That(await servers.GetServerById(2), Is.Null);
        Assert.That((await servers.GetServerById(3))?.ServerConnectRelatedInfo.Id, Is.EqualTo(3));
    }

    [TestCase(true, true, "127.0.0.2")]
    [TestCase(false, true, "127.0.0.3")]
    [TestCase(false, false, "127.0.0.1")]
    public async Task VpnDns_IsCyberSecs_ThenTheUsersOwn_ThenTheDefault(bool cyberSecOn, bool customDnsOn, string expected)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["Dns:Default:0"] = "127.0.0.1", ["Dns:CyberSec:0"] = "127.0.0.2", ["CustomDns:Hosts:0"] = "127.0.0.3"
        }).Build();
        var dns = new VpnDnsHosts(new CyberSec(cyberSecOn), new ConfiguredDnsHosts(configuration, "Dns:CyberSec"),
            new ConfiguredDnsHosts(configuration, "CustomDns:Hosts"), RetryTests.Monitor(new CustomDnsConfig { IsEnabled = customDnsOn }), configuration);

        Assert.That(await dns.Addresses(false), Is.EqualTo(new[] { expected }));
    }

    private sealed class CyberSec(bool isEnabled) : ICyberSecManager
    {
        public bool IsEnabled => isEnabled;
    }
}
