using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.Contracts.Models.Settings;

namespace LorbeRel.Service.Contracts.Tests;

public class ServiceSettingsStoreTests
{
    [Test]
    public async Task Values_written_through_the_store_bind_back_as_service_settings()
    {
        var dir = Directory.CreateTempSubdirectory("service-settings-").FullName;
        var db = Path.Combine(dir, "service.db");
        var services = new ServiceCollection();
        services.AddUserSettings((SettingsKey)"service").UseSqlite(db);
        services.AddSingleton<IConfiguration>(new ConfigurationManager()).AddConfigForServiceSettings();
        using (var provider = services.BuildServiceProvider())
        {
            var store = provider.GetRequiredService<IServiceSettingsStore>();
            var app = new ApplicationEntry { Path = @"C:\a.exe", Name = "a", AppType = AppType.Executable };
            await store.SetSplitTunneling(new SplitTunnelingSettings { IsEnabled = true, Mode = ServiceSplitTunnelingMode.Exclude, Apps = [app] });
            await store.SetUpdateChannel("beta");
            await store.SetPeriodicTasksTimes([new PeriodicTaskTime { Id = Guid.Empty, Time = new DateTime(2026, 1, 2) }]);
        }

        var configuration = new ConfigurationManager();
        configuration.AddSqlite(db);
        var bound = configuration.Get<ServiceSettings>()!;
        Assert.That((bound.SplitTunneling.IsEnabled, bound.SplitTunneling.Mode, bound.SplitTunneling.Apps.Single().Path, bound.UpdateChannel),
            Is.EqualTo((true, ServiceSplitTunnelingMode.Exclude, @"C:\a.exe", "beta")));
        Assert.That(bound.PeriodicTasksTimes.Single().Time, Is.EqualTo(new DateTime(2026, 1, 2)));
        Directory.Delete(dir, true);
    }
}
