using System.Text.Json;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.LorbeRel.AbTesting.Extensions;
using BrareVan.LorbeRel.AbTesting.Models;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.AbTesting.Tests;

public class AbTestingTests
{
    private sealed class NoAutomationData : IAutomationDataContextProvider
    {
        public AutomationDataContext? GetAutomationDataContext() => null;
    }

    private static IConfiguration Channel(string? channel) =>
        new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["UpdateChannel"] = channel }).Build();

    [Test]
    public async Task AssignedGroupsReachTheAnalyticsContextOfLaterEvents()
    {
        var configuration = Channel("channel-33");
        var services = new ServiceCollection().AddSingleton(configuration)
            .AddSingleton<IAutomationDataContextProvider, NoAutomationData>()
            .AddFendato(configuration)
            .AddAbTesting();
        using var provider = services.BuildServiceProvider();
        var init = provider.GetRequiredService<IBridaLiaLoggingInit>();
        var manager = provider.GetRequiredService<IAnalyticsTestingManager>();
        var database = Path.Combine(Path.GetTempPath(), $"abtesting-{Guid.NewGuid():N}.db");
        await init.Init(database, false, CancellationToken.None);

        Assert.That(manager.CreateNewTestingGroupForUser(AbTestingValue.ThirtyThree, "Rotation"), Is.EqualTo("Rotation:B"));
        Assert.That(manager.CreateNewTestingGroupForUser(AbTestingValue.Five, "Reapply"), Is.EqualTo("Reapply:None"));
        manager.AddGroupToContext("Transport:A");
        manager.RemoveGroupFromContext("Transport:A");
        provider.GetRequiredService<IBridaLiaUiEvents>().ItemShown("home", "connect", UIItemType.Button, "");
        init.DeInit();

        var context = JsonDocument.Parse(File.ReadAllLines(database + ".events.jsonl").Single()).RootElement.GetProperty("context");
        Assert.That(context.GetProperty("application.bridalia.config.currentstate.testgroup.value").GetString(), Is.EqualTo("Rotation:B"));
    }

    [TestCase("channel-1", AbTestingValue.ThirtyThree, AbGroup.A)]
    public void ChannelPicksTheGroup(string? channel, AbTestingValue percent, AbGroup expected)
    {
        Assert.That(new TestingGroupCalculator(Channel(channel)).GetUserTestingGroup(percent), Is.EqualTo(expected));
    }

    [Test]
    public void CustomSkipsTheChannelAndDisabledTestsHaveNoGroup()
    {
        var calculator = new TestingGroupCalculator(Channel("channel-1"));
        Assert.That(calculator.GetUserTestingGroup(AbTestingValue.Custom, "Edu"), Is.EqualTo("Edu:Custom"));
        Assert.That(() => calculator.GetUserTestingGroup(AbTestingValue.TestDisabled), Throws.InstanceOf<ArgumentOutOfRangeException>());
    }

    [Test]
    public void FeatureConfigGroupNamesIgnoreCaseAndFallBackToControl()
    {
        var config = new AbTestsFeatureConfig { ServerRotationTestGroupName = "b", RouteReapplyTestGroupName = "Z" };
        Assert.That(config.GetServerRotationTestGroup(), Is.EqualTo(AbGroup.B));
        Assert.That(config.GetRouteReapplyTestGroup(), Is.EqualTo(AbGroup.Control));
    }
}
