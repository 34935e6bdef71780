using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using LorbeRel.Application.Lifetime;
using static BrareVan.LorbeRel.ThreatProtection.UI.Tests.TpServiceFixture;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Tests;

public class AppShutdownTests
{
    [Test]
    public async Task AppStop_RunsTheModulesBeforeShutdownHook_WhichStopsTheServicesFeatures()
    {
        var files = Ui.GetRequiredService<IFileProtectionApi>();
        var states = Ui.GetRequiredService<ThreatProtectionFeatureStates>();
        Assert.That(await files.Start(false, "ui-token"), Is.True);
        await Until(() => states.AllFeaturesStopped() ? null : states);
        var settings = new ServiceCollection().Configure<ThreatProtectionSettings>(s => s.AllowBackgroundProcesses = true)
            .BuildServiceProvider().GetRequiredService<IOptionsMonitor<ThreatProtectionSettings>>();
        // With background processes allowed the hook only stops the features; the service control it also takes is not used then.
        var hub = new ThreatProtectionEventHub(null!, Ui.GetRequiredService<ICommandSource>(), settings, states, NullLogger<ThreatProtectionEventHub>.Instance);
        var app = new AppStater(new StartupModuleNotifier([], NullLogger<StartupModuleNotifier>.Instance), [], [], [], [hub], null!, NullLogger<AppStater>.Instance);

        await app.Stop();

        await Until(async () => await files.IsStarted() ? null : files);
    }
}
