using BrareVan.FendaTo.AlriTra.Extensions;
using BrareVan.FendaTo.AlriTra.Interfaces;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.Core.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.FendaTo.AlriTra.Tests;

public class DebuggerEventsTests
{
    [Test]
    public async Task DeveloperEventsAreRecordedOnceTheTrackerIsInitialized()
    {
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection().AddSingleton<IConfiguration>(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["ThreatProtectionService:FendatoLoggingEnabled"] = "true" }).Build());
        services.AddFendatoLight().ConfigureFrom("ThreatProtectionService");
        using var provider = services.BuildServiceProvider();
        var analytics = provider.GetRequiredService<IDeveloperAnalytics>();
        var init = provider.GetRequiredService<IDebuggerInit>();
        var database = Path.Combine(Path.GetTempPath(), $"moose-{Guid.NewGuid():N}.db");

        Assert.That(analytics.SendDeveloperAnalyticsEvent("too early", LogLevel.Warning), Is.EqualTo(BridaLiaAnalyticsResult.NotInitiated));
        Assert.That(await init.Init(database, false, CancellationToken.None), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(analytics.SendDeveloperAnalyticsEvent("scan finished", LogLevel.Warning, 7), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(init.DeInit(), Is.EqualTo(BridaLiaAnalyticsResult.Success));

        var lines = File.ReadAllLines(database + ".events.jsonl");
        File.Delete(database + ".events.jsonl");
        Assert.That(lines, Has.Length.EqualTo(1));
        Assert.That(lines[0], Does.Contain("scan finished").And.Contain("lorberel-windows"));
    }
}
