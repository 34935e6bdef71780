using System.Net;
using BrareVan.Liberation.Network.Firewall;
using BrareVan.Liberation.Network.Firewall.Helpers;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.Tests;

public class MeshnetFirewallTests
{
    [Test]
    public void DropPeers_OutboundPassFilter_IsLimitedToThePeersAndTheirListenerPort()
    {
        using var firewall = new WfpFirewall();
        firewall.Initialize();
        firewall.SetMelranexDropListenerProcess(Environment.ProcessPath!);

        firewall.AllowMeshnetMelranexDrop("block", "pass", "group", [IPAddress.Parse("100.64.0.5")]);

        var outbound = StandInWfpEngine.Filters.Single(f => f.Name == "pass" && f.LayerKey == WfpLayerGuids.FWPM_LAYER_ALE_AUTH_CONNECT_V4);
        Assert.That(outbound.Conditions.Any(c => c.DataType == WfpConditionDataType.V4AddressMask && c.Address == 0x64400005), Is.True);
        Assert.That(outbound.Conditions.Any(c => c.FieldKey == WfpConditionKeys.IpRemotePort && c.NumericValue == 49111), Is.True);
    }

    [Test]
    public void BlockRangeWithAPeerAtItsEnd_EndsBeforeThatPeer()
    {
        var ranges = MeshnetHelper.CreateIPv4AddressRangeWithHoles(
            IPAddress.Parse("100.64.0.0"), [IPAddress.Parse("100.127.255.255")], IPAddress.Parse("100.127.255.255"));

        Assert.That(AddressHelper.ConvertToCommaSeparatedRanges(ranges), Is.EqualTo("100.64.0.0-100.127.255.254"));
    }

    [Test]
    public void PortRangeWithTheLastPortAsHole_DoesNotWrapToCoverEveryPort()
    {
        var ranges = MeshnetHelper.CreatePortRangeWithHoles(0, [80, ushort.MaxValue], ushort.MaxValue);

        Assert.That(AddressHelper.ConvertToCommaSeparatedRanges(ranges), Is.EqualTo("0-79,81-65534"));
    }

    [Test]
    public void IPv6RangeWithHoles_FollowsAddressOrder()
    {
        var ranges = MeshnetHelper.CreateIPv6AddressRangeWithHoles(
            IPAddress.Parse("fd00::"), [IPAddress.Parse("fd00::5")], IPAddress.Parse("fd00::ff"));

        Assert.That(AddressHelper.ConvertToCommaSeparatedRanges(ranges), Is.EqualTo("fd00::-fd00::4,fd00::6-fd00::ff"));
    }
}
