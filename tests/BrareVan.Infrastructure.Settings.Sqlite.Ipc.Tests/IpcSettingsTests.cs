using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;

namespace BrareVan.Infrastructure.Settings.Sqlite.Ipc.Tests;

public class IpcSettingsTests
{
    [Test]
    public async Task App_writes_settings_through_the_service_and_reads_them_back()
    {
        var prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";
        var keys = new SecureKeyStorage(new SameUserProcessTrust());
        using var stop = new CancellationTokenSource();
        var dir = Directory.CreateTempSubdirectory("ipc-settings-").FullName;
        var db = Path.Combine(dir, "tp.db");
        IServiceCollection Endpoint(string name, string observed) => PipeEndpoint.Create(keys, prefix + name, prefix + observed);

        await using var service = Endpoint("service", "app").AddSqliteFileWriter(c => c.AddWhitelistedPath(dir)).BuildServiceProvider();
        var appServices = Endpoint("app", "service");
        appServices.AddUserSettings((SettingsKey)"tp").UseSqliteWithIpc(db);
        await using var app = appServices.BuildServiceProvider();
        service.GetRequiredService<SettingsFileWriterListener>();
        await service.GetRequiredService<PipeHost>().Start(stop.Token);
        await app.GetRequiredService<PipeHost>().Start(stop.Token);

        var settings = app.GetRequiredService<ISettings>().Create("tp", new SettingsPrefix("Service"));
        await settings.Write("Enabled", true);

        var enabled = false;
        for (var i = 0; i < 50 && !enabled; i++, await Task.Delay(100))
        {
            enabled = await settings.Get<bool>("Enabled");
        }

        Assert.That(enabled, Is.True);
        stop.Cancel();
        Directory.Delete(dir, true);
    }
}
