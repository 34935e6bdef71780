using System.Net;
using BrareVan.LorbeRel.JalnoTec.Extensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.JalnoTec.Tests;

public class EncryptedDnsTests
{
    private sealed class ManualTime : TimeProvider
    {
        public DateTimeOffset Now = DateTimeOffset.UnixEpoch;
        public override DateTimeOffset GetUtcNow() => Now;
    }

    private static ServiceProvider Build(ManualTime time) => new ServiceCollection()
        .AddLogging()
        .AddSingleton<IConfiguration>(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["EncryptedDns:BreakerFailureThreshold"] = "2",
            ["EncryptedDns:BreakerCooldown"] = "00:01:00",
        }).Build())
        .AddSingleton<TimeProvider>(time)
        .AddJalnoTec()
        .BuildServiceProvider();

    [Test]
    public async Task ResolverAnswersThroughTheJalnoTecStandIn()
    {
        using var provider = Build(new ManualTime());

        var addresses = await provider.GetRequiredService<IEncryptedDnsResolver>().ResolveAsync("localhost", CancellationToken.None);

        Assert.That(addresses, Has.Some.Matches<IPAddress>(IPAddress.IsLoopback));
    }

    [Test]
    public void BreakerTripsAfterThresholdReopensAfterCooldownAndLatchesOnPanics()
    {
        var time = new ManualTime();
        using var provider = Build(time);
        var gate = provider.GetRequiredService<IJalnoTecGate>();

        gate.RecordTransportFailure();
        gate.RecordSuccess();
        gate.RecordTransportFailure();
        Assert.That(gate.IsOpen, Is.True, "a success resets the failure count");

        gate.RecordTransportFailure();
        Assert.That(gate.IsOpen, Is.False);

        time.Now += TimeSpan.FromMinutes(1);
        Assert.That(gate.IsOpen, Is.True);

        gate.RecordPanic();
        gate.RecordPanic();
        time.Now += TimeSpan.FromDays(1);
        Assert.That(gate.IsOpen, Is.False);
    }
}
