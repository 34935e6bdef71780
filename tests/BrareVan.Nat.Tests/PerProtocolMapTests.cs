using BrareVan.Nat.Entities;
using BrareVan.Nat.Mapping;

namespace BrareVan.Nat.Tests;

public class PerProtocolMapTests
{
    [Test]
    public void PortlessFlows_AreAllCleanedOnceExpired()
    {
        var map = new PerProtocolMap();
        var start = new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        var gateway = IpV4.Parse("10.5.0.1");

        map.MapBackIp(IpPortPair.New("100.64.0.2:0", "1.1.1.1:0"), start, gateway, isProtocolWithNoPort: true);
        map.MapBackIp(IpPortPair.New("100.64.0.3:0", "8.8.8.8:0"), start, gateway, isProtocolWithNoPort: true);
        map.CleanUp(60, start.AddSeconds(60));

        Assert.That(map.IsEmpty, Is.True);
    }
}
