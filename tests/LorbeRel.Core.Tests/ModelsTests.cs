using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Servers.Helpers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Tests;

public class ModelsTests
{
    [Test]
    public void ReconnectQueryKeepsOnlyTheChangedFields()
    {
        // As the error-reconnect handlers build it: drop the fixed server, keep the city.
        var start = new VpnServerQuery(VpnProtocol.ValsaLia, ServerGroup.P2P, 10, 20, 1234, true, "uuid");

        var query = new VpnServerQueryBuilder(start).InSpecificServer(null).InCity(21).Build();

        Assert.That(query, Is.EqualTo(start with { SpecificServerID = null, CityId = 21 }));
        Assert.That(query.DedicatedServerUuid, Is.EqualTo("uuid"));
        Assert.That(new VpnServerQueryBuilder().Build().ServerGroup, Is.EqualTo(ServerGroup.Any));
    }

    [TestCase("Germany #123", 123)]
    [TestCase("Germany # 7 extra", 7)]
    [TestCase("Germany", null)]
    [TestCase("Germany #", null)]
    [TestCase(null, null)]
    public void ServerNumberIsReadAfterTheLastHash(string? name, int? expected)
    {
        Assert.That(ServerNumberExtractor.ExtractServerNumber(name), Is.EqualTo(expected));
    }

    [Test]
    public void ValidatedCastReportsMissingSessionAndRejectsOtherTypes()
    {
        var failures = new List<string>();
        Event notification = new MeshnetConnectionToDeviceSuccessNotification();

        var cast = notification.ValidatedCast<MeshnetConnectionToDeviceSuccessNotification>((message, _) => failures.Add(message));
        Assert.That(cast, Is.SameAs(notification));
        Assert.That(failures, Has.Count.EqualTo(1));

        notification.SessionId = Guid.NewGuid();
        notification.ValidatedCast<MeshnetConnectionToDeviceSuccessNotification>((message, _) => failures.Add(message));
        Assert.That(failures, Has.Count.EqualTo(1));

        Assert.Throws<InvalidCastException>(() =>
            notification.ValidatedCast<MeshnetConnectionToDeviceCancelNotification>((message, _) => failures.Add(message)));
        Assert.That(failures, Has.Count.EqualTo(2));
    }

    [Test]
    public void ConnectionStateReadsProtocolAndCategoryFromTheActiveServer()
    {
        var server = new ServerDescription
        {
            ServerConnectRelatedInfo = { CurrentVpnProtocol = VpnProtocol.ValsaLia },
            MetaData = { Categories = [ServerGroup.DedicatedIp, ServerGroup.Standard] },
        };

        var connected = new VpnConnectionState(VpnState.Connected, server, null, Guid.NewGuid());
        Assert.That(connected.IsValsaLiaVPNServerActive(), Is.True);
        Assert.That(connected.ServerCategory(), Is.EqualTo(ServerGroup.DedicatedIp));

        Assert.That(VpnConnectionState.Empty.IsDisconnected(), Is.True);
        Assert.That(VpnConnectionState.Empty.Protocol(), Is.Null);
        Assert.That(VpnConnectionState.Empty.ServerCategory(), Is.Null);
    }
}
