using LorbeRel.Service.Events;
using LorbeRel.Service.Settings.Migration;

namespace LorbeRel.Service.Tests;

public class RuleTests
{
    [Test]
    public void EventsDictionary_KeepsTheNewestEventsOfEachTypeUpToTheLimit()
    {
        var events = new EventsDictionary(2);

        events.Add("connect", "1");
        events.Add("connect", "2");
        events.Add("connect", "3");
        events.Add("login", "a");

        Assert.That(events.GetEvents("connect"), Is.EqualTo(new[] { "2", "3" }));
        Assert.That(events.GetEvents("login"), Is.EqualTo(new[] { "a" }));
        Assert.That(events.GetEvents("unknown"), Is.Empty);
    }

    [TestCase("VpnDisabledForApps", "Exclude")]
    [TestCase("VpnEnabledForApps", "Invert")]
    [TestCase("99", null)]
    [TestCase("Sideways", null)]
    public void SplitTunnelingMapper_MapsTheLegacyModeByName(string legacy, string? expected)
    {
        var mapped = new SplitTunnelingAppSettingsKeyMapper()
            .Map(new Dictionary<string, string> { ["IsSplitTunnelingEnabled"] = "True", ["SplitTunnelingMode"] = legacy })
            .ToDictionary(p => p.Key, p => p.Value);

        Assert.That(mapped["SplitTunneling:IsEnabled"], Is.EqualTo("True"));
        Assert.That(mapped.GetValueOrDefault("SplitTunneling:Mode"), Is.EqualTo(expected));
    }
}
