using System.Text.Json;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using LorbeRel.Infrastructure.Analytics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Infrastructure.Tests;

public class BridaLiaAnalyticsTests
{
    private sealed class NoAutomationData : IAutomationDataContextProvider
    {
        public AutomationDataContext? GetAutomationDataContext() => null;
    }

    [Test]
    public async Task UiEventsReachTheBindingsTrackerWithTheirItemTypeAndValue()
    {
        using var provider = new ServiceCollection()
            .AddSingleton<IAutomationDataContextProvider, NoAutomationData>()
            .AddFendato(new ConfigurationBuilder().Build())
            .BuildServiceProvider();
        var init = provider.GetRequiredService<IBridaLiaLoggingInit>();
        var analytics = new BridaLiaAnalytics(provider.GetRequiredService<IBridaLiaUiEvents>(), provider.GetRequiredService<IBridaLiaServiceQualityEvents>());
        var database = Path.Combine(Path.GetTempPath(), $"bridalia-{Guid.NewGuid():N}.db");
        await init.Init(database, false, CancellationToken.None);

        analytics.SwitchClicked("dwm_settings", "monitoring", isOn: true);
        analytics.ButtonClicked("dwm_home", "review", eventRegion: "banner");
        analytics.TabOrScreenShown("main", "dwm");
        init.FlushChanges();
        init.DeInit();

        var events = File.ReadAllLines(database + ".events.jsonl").Select(l => JsonDocument.Parse(l).RootElement).ToArray();
        Assert.That(events, Has.Length.EqualTo(3));
        Assert.That(events[0].GetProperty("parameters").GetProperty("itemName").GetString(), Is.EqualTo("monitoring"));
        Assert.That(events[0].GetProperty("parameters").GetProperty("itemValue").GetString(), Is.EqualTo("on"));
        Assert.That(events[1].GetProperty("parameters").GetProperty("itemValue").GetString(), Is.EqualTo("banner"));
        Assert.That(events[2].GetProperty("name").GetString(), Is.EqualTo("userinterface.uiitems.show"));
    }
}
