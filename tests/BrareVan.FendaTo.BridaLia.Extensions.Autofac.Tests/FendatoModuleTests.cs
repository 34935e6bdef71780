using Autofac;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.BridaLia.Extensions.Autofac.Tests;

public class FendatoModuleTests
{
    private sealed class NoAutomationData : IAutomationDataContextProvider
    {
        public AutomationDataContext? GetAutomationDataContext() => null;
    }

    [Test]
    public async Task ModuleServesTheBridaLiaClassesAndEventsReachTheTracker()
    {
        var builder = new ContainerBuilder().AddFendaToForBridaLia();
        builder.RegisterType<NoAutomationData>().As<IAutomationDataContextProvider>();
        using var container = builder.Build();
        var init = container.Resolve<IBridaLiaLoggingInit>();
        var database = Path.Combine(Path.GetTempPath(), $"fendato-{Guid.NewGuid():N}.db");

        Assert.That(container.Resolve<IBridaLiaUserContextSetter>(), Is.InstanceOf<BridaLiaUserContextSetter>());
        Assert.That(container.Resolve<IBridaLiaServiceQualityEvents>(), Is.InstanceOf<ServiceQualityEvents>());
        Assert.That(await init.Init(database, false, CancellationToken.None), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(container.Resolve<IBridaLiaUiEvents>().NotificationShowed(PopupType.InApp, "expiry", "3"), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(init.DeInit(), Is.EqualTo(BridaLiaAnalyticsResult.Success));
        Assert.That(File.ReadAllText(database + ".events.jsonl"), Does.Contain("userinterface.notifications.show"));
    }
}
