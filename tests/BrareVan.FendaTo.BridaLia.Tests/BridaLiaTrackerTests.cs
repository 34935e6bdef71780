using System.Text.Json;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;
using BrareVan.FendaTo.BridaLia.ServiceCollection;
using BrareVan.FendaTo.Core.Enums;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.FendaTo.BridaLia.Tests;

public class BridaLiaTrackerTests
{
    private sealed class NoAutomationData : IAutomationDataContextProvider
    {
        public AutomationDataContext? GetAutomationDataContext() => null;
    }

    [Test]
    public async Task UiEventGoesThroughTheBindingToTheTrackerOnceInitialized()
    {
        var services = new Microsoft.Extensions.DependencyInjection.ServiceCollection()
            .AddSingleton<IAutomationDataContextProvider, NoAutomationData>()
            .AddFendato(new ConfigurationBuilder().Build());
        using var provider = services.BuildServiceProvider();
        var init = provider.GetRequiredService<IBridaLiaLoggingInit>();
        var events = provider.GetRequiredService<IBridaLiaUiEvents>();
        var database = Path.Combine(Path.GetTempPath(), $"bridalia-{Guid.NewGuid():N}.db");

        Assert.That(events.ItemClicked("settings", "too-early", UIItemType.Button, ""), Is.EqualTo(BridaLiaAnalyticsResult.NotInitiated));
        Assert.That(await init.Init(database, false, CancellationToken.None), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(events.ItemClicked("settings", "autoconnect-toggle", UIItemType.Switch, "on"), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(init.FlushChanges(), Is.EqualTo(FlushChangesResult.Success));
        Assert.That(init.DeInit(), Is.EqualTo(BridaLiaAnalyticsResult.Success));

        var recorded = JsonDocument.Parse(File.ReadAllLines(database + ".events.jsonl").Single()).RootElement;
        Assert.That(recorded.GetProperty("name").GetString(), Is.EqualTo("userinterface.uiitems.click"));
        Assert.That(recorded.GetProperty("parameters").GetProperty("itemName").GetString(), Is.EqualTo("autoconnect-toggle"));
        Assert.That(init.FlushChanges(), Is.EqualTo(FlushChangesResult.NotInitiated));
    }

    [Test]
    public async Task TheMeshnetStateGoesIntoTheTrackerContextThatTheHeartbeatCarries()
    {
        using var provider = new Microsoft.Extensions.DependencyInjection.ServiceCollection()
            .AddSingleton<IAutomationDataContextProvider, NoAutomationData>()
            .AddFendato(new ConfigurationBuilder().Build()).BuildServiceProvider();
        var init = provider.GetRequiredService<IBridaLiaLoggingInit>();
        var database = Path.Combine(Path.GetTempPath(), $"bridalia-{Guid.NewGuid():N}.db");
        await init.Init(database, false, CancellationToken.None);

        provider.GetRequiredService<IBridaLiaContext>().SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(true);
        var heartbeat = provider.GetRequiredService<IBridaLiaServiceQualityEvents>().HeartBeat(1, new moose.bridalia.MemoryUsageParams(0, 0, 0, 0));
        init.DeInit();

        Assert.That(heartbeat, Is.EqualTo(BridaLiaAnalyticsResult.Success));
        var recorded = JsonDocument.Parse(File.ReadAllLines(database + ".events.jsonl").Single()).RootElement;
        Assert.That(recorded.GetProperty("name").GetString(), Is.EqualTo("servicequality.status.heartbeat"));
        Assert.That(recorded.GetProperty("context").GetProperty("application.bridalia.config.currentstate.meshnetenabled").GetString(), Is.EqualTo("True"));
    }

    [Test]
    public async Task DeveloperEventsAreSentOnlyWhenConfigurationEnablesThem()
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
            { ["FendatoEventsToggle:DeveloperAnalyticsEventsEnabled"] = "true" }).Build();
        using var provider = new Microsoft.Extensions.DependencyInjection.ServiceCollection().AddFendato(configuration).BuildServiceProvider();
        var analytics = provider.GetRequiredService<BrareVan.FendaTo.Core.Interfaces.IDeveloperAnalytics>();
        var init = provider.GetRequiredService<IBridaLiaLoggingInit>();
        var database = Path.Combine(Path.GetTempPath(), $"bridalia-{Guid.NewGuid():N}.db");
        await init.Init(database, false, CancellationToken.None);

        Assert.That(analytics.SendDebuggerExceptionHandlingEvent("boom", "IOException"), Is.EqualTo(BridaLiaAnalyticsResult.DisabledViaFeatureConfig));
        Assert.That(analytics.SendDeveloperAnalyticsEvent("tunnel up", Microsoft.Extensions.Logging.LogLevel.Information), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        init.DeInit();

        Assert.That(File.ReadAllLines(database + ".events.jsonl").Single(), Does.Contain("debugger.logging.log").And.Contain("tunnel up"));
    }

    [Test]
    public void OnlyFailedInitResultsRaisePostInitError()
    {
        var init = new BridaLiaLoggingInit();
        var errors = new List<LorbeRelAnalyticsPostInitErrorArg>();
        init.PostInitError += (_, e) => errors.Add(e);

        init.PostInit(moose.bridalia.InitResult.OkExistingContext, 0, "");
        init.PostInit(moose.bridalia.InitResult.ErrSqLite, 5, "locked");

        Assert.That(errors, Has.Count.EqualTo(1));
        Assert.That(Internal.AnalyticsResultHelper.ParseInitResult(moose.bridalia.InitResult.ErrSqLite), Is.EqualTo(BridaLiaAnalyticsResult.SQLiteConnectError));
        Assert.That(Internal.AnalyticsResultHelper.ParseInitResult(moose.bridalia.InitResult.OkAlreadyStarted), Is.EqualTo(BridaLiaAnalyticsResult.Success));
    }

    [Test]
    public void UiTypesMapToTheTrackerEnumsAndUnknownOnesThrow()
    {
        Assert.That(Internal.CastHelpers.CastUiItemType(UIItemType.Dropdown), Is.EqualTo(moose.bridalia.BridaliaUserInterfaceItemType.Dropdown));
        Assert.That(Internal.CastHelpers.CastPopupType(PopupType.External), Is.EqualTo(moose.bridalia.BridaliaNotificationCategory.Push));
        Assert.That(() => Internal.CastHelpers.CastPopupType((PopupType)42), Throws.InstanceOf<ArgumentOutOfRangeException>());
    }
}
