using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Server;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter.NotificationCenterTagProviders;
using BrareVan.LorbeRel.Notifications.Infrastructure.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Shared;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Notifications.Tests;

public class ServiceSettingsTagsTests
{
    // The VPN service writes its settings file; the app reads it as NotificationsModule joins it.
    [Test]
    public async Task Split_tunneling_and_app_kill_switch_follow_the_VPN_service_settings()
    {
        var db = Path.Combine(Directory.CreateTempSubdirectory("service-settings-").FullName, "service.db");
        var vpnService = new ServiceCollection().AddLogging();
        vpnService.AddUserSettings("service").UseSqlite(db);
        await using (var sp = vpnService.BuildServiceProvider())
        {
            var settings = sp.GetRequiredService<ISettings>().Create("service", new SettingsPrefix(""));
            await settings.Write(nameof(ServiceSettings.SplitTunneling), new SplitTunnelingSettings { IsEnabled = true });
            await settings.Write(nameof(ServiceSettings.KillSwitch), new KillSwitchSettings { IsEnabled = false });
        }

        var app = new ServiceCollection().AddLogging().AddPipeDefaultTrust()
            .AddPipes(new PipeServerSettings { ServerNamePublic = new PipePublicName($"brarevan\\test\\{Guid.NewGuid():N}") }, new PipeClientSettings())
            .AddAsSelfAndImplementedInterfaces<ServiceSettingsConfigFacade>()
            .AddSingleton<KillSwitchTagProvider>();
        app.AddUserSettings(ServiceSettingsConfigFacade.ServiceSettingsKey).UseSqliteWithIpc(db);
        await using var appServices = app.BuildServiceProvider();

        Assert.That(await appServices.GetRequiredService<ISplitTunnelingConfigFacade>().GetIsEnabled(), Is.True);
        Assert.That(await appServices.GetRequiredService<KillSwitchTagProvider>().GetTopics(), Is.EqualTo(new[] { "app-ks-off" }));
    }
}
