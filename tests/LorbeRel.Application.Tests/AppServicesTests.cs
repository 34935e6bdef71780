using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Services.Analytics;
using LorbeRel.Application.Services.Deprecation;
using LorbeRel.Application.Services.FeatureConfig;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Tests;

public class AppServicesTests
{
    private static ServiceProvider Compose(Dictionary<string, string?> settings)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
        // As AddApplication joins them.
        return new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddSingleton<IAutomationDataContextProvider, AutomationDataContextProvider>()
            .AddSingleton<IFeatureConfigFacade, FeatureConfigFacade>()
            .AddSingleton<IAppDeprecationService, AppDeprecationService>()
            .Configure<LorbeRelFeatureConfig>(configuration.GetSection("LorbeRel"))
            .BuildServiceProvider();
    }

    [Test]
    public async Task TheAppIsDeprecatedOnlyWhenTheFeatureConfigurationSaysSo()
    {
        using var deprecated = Compose(new() { ["LorbeRel:AppDeprecated"] = "true" });
        using var current = Compose(new());

        Assert.That(await deprecated.GetRequiredService<IAppDeprecationService>().DeprecationCheck(), Is.True);
        Assert.That(await current.GetRequiredService<IAppDeprecationService>().DeprecationCheck(), Is.False);
    }

    [Test]
    public void AnalyticsCarryTheAutomationContextOnlyInAnAutomatedRun()
    {
        using var automated = Compose(new() { ["AutomationData:TestId"] = "t-1", ["AutomationData:InstanceId"] = "i-1" });
        using var ordinary = Compose(new());

        var context = automated.GetRequiredService<IAutomationDataContextProvider>().GetAutomationDataContext();
        Assert.That(context?.TestId, Is.EqualTo("t-1"));
        Assert.That(context?.InstanceId, Is.EqualTo("i-1"));
        Assert.That(ordinary.GetRequiredService<IAutomationDataContextProvider>().GetAutomationDataContext(), Is.Null);
    }
}
