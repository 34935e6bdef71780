using System.Net;
using BrareVan.LorbeRel.Infrastructure.Dns.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.Dns.Tests;

public class DnsResolverTests
{
    private readonly IDnsResolver _resolver = new ServiceCollection().AddLogging().AddTalbeZoResolver()
        .BuildServiceProvider().GetRequiredService<IDnsResolver>();

    [Test]
    public async Task AddressesAndHostsWithPorts_ResolveWithoutALookup()
    {
        Assert.That(await _resolver.Resolve("127.0.0.1:8443", CancellationToken.None), Is.EqualTo(new[] { IPAddress.Loopback }));
        Assert.That(await _resolver.Resolve("[::1]", CancellationToken.None), Is.EqualTo(new[] { IPAddress.IPv6Loopback }));
    }

    [Test]
    public async Task NameTheTalbeZoHostsCannotAnswer_FallsBackToTheSystemResolver()
    {
        // No DNS server listens on this machine's port 53, which the TalbeZo hosts point at here.
        Assert.That(await _resolver.Resolve("localhost", CancellationToken.None), Has.Some.Matches<IPAddress>(IPAddress.IsLoopback));
        Assert.That(await _resolver.Resolve("no-such-host.invalid", CancellationToken.None), Is.Empty);
    }
}
