using Microsoft.Extensions.Logging;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Configuration.Settings.Migration;
using ThreatProtectionService.Core.Models.WebMonitor;
using ThreatProtectionService.Infrastructure.WebMonitoring;
using WebCategory = ThreatProtection.Contracts.WebMonitor.WebCategory;

namespace ThreatProtectionService.Tests;

public class RuleTests
{
    [Test]
    public void KeyMapper_MovesLegacyKeysIntoSections_KeepsRootKeys_DropsUnknown()
    {
        var mapped = new ThreatProtectionSettingsKeyMapper().Map(new Dictionary<string, string>
        {
            ["LastUsedLibmanglerVersion"] = "1",
            ["WebProtectionAdsCategoryEnabled"] = "true",
            ["CryptoWalletAddressCheckerEnabledOnFirstTimeUse"] = "false",
            ["ThreatProtectionFileProtectionEnabled"] = "true",
            ["SomethingElse"] = "x"
        }).ToDictionary();

        Assert.That(mapped, Is.EquivalentTo(new Dictionary<string, string>
        {
            ["LastUsedLibmanglerVersion"] = "1",
            ["WebProtection:AdsCategoryEnabled"] = "true",
            ["WebProtection:CryptoWalletAddressCheckerEnabledOnFirstTimeUse"] = "false",
            ["AntiMalware:FileProtectionEnabled"] = "true"
        }));
    }

    [TestCase("warning", LogLevel.Warning)]
    [TestCase("loud", LogLevel.Information)]
    public void ServiceLogLevel_ParsesNamesIgnoringCase_DefaultsToInformation(string? value, LogLevel expected) =>
        Assert.That(ServiceLogLevel.Parse(value), Is.EqualTo(expected));

    [Test]
    public void HourlyStats_SumIntoLocalDays_ByShownCategory_SkippingUnlistedIds()
    {
        var day = new DateTimeOffset(2026, 3, 2, 10, 0, 0, TimeZoneInfo.Local.GetUtcOffset(new DateTime(2026, 3, 2, 10, 0, 0)));
        WebCategory[] categories = [new() { Id = 1, Category = "malware" }, new() { Id = 2, Category = "adblock" }];
        List<HourlyCategoryStats> hours =
        [
            new() { UnixTimestampUtc = day.ToUnixTimeSeconds(), CategoryCounts = new() { [1] = 2, [2] = 5, [99] = 7 } },
            new() { UnixTimestampUtc = day.AddHours(1).ToUnixTimeSeconds(), CategoryCounts = new() { [2] = 1 } },
            new() { UnixTimestampUtc = day.AddDays(1).ToUnixTimeSeconds(), CategoryCounts = new() { [1] = 3 } }
        ];

        var summaries = new HourlyStatsAggregator().Aggregate(hours, categories);

        Assert.That(summaries, Is.EqualTo(new[]
        {
            new WebProtectionDailySummary { Date = day.Date, MaliciousWebsitesBlocked = 2, AdsBlocked = 6 },
            new WebProtectionDailySummary { Date = day.Date.AddDays(1), MaliciousWebsitesBlocked = 3 }
        }));
    }
}
