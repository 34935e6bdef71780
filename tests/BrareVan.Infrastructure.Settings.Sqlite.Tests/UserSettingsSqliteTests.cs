using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Migrations;

namespace BrareVan.Infrastructure.Settings.Sqlite.Tests;

public class UserSettingsSqliteTests
{
    private string _dir = null!;

    public class Ui
    {
        public string Theme { get; set; } = "";
        public int Scale { get; set; }
        public string[] Recent { get; set; } = [];
    }

    [SetUp]
    public void SetUp() => _dir = Directory.CreateTempSubdirectory("settings-").FullName;

    [TearDown]
    public void TearDown() => Directory.Delete(_dir, true);

    [Test]
    public async Task Settings_are_saved_to_sqlite_and_read_back_by_settings_and_configuration()
    {
        var db = Path.Combine(_dir, "settings.db");
        var services = new ServiceCollection();
        services.AddUserSettings((SettingsKey)"service").UseSqlite(db);
        using var provider = services.BuildServiceProvider();
        var settings = provider.GetRequiredService<ISettings>().Create("service", new SettingsPrefix("App"));

        await settings.Write("Ui", new Ui { Theme = "dark", Scale = 2, Recent = ["a", "b"] });
        await settings.Write("Ui", new Ui { Theme = "light", Scale = 3, Recent = ["c"] });
        await settings.Write("Enabled", true);

        var ui = await settings.Get<Ui>("Ui");
        Assert.That((ui!.Theme, ui.Scale, ui.Recent), Is.EqualTo(("light", 3, new[] { "c" })));
        Assert.That(await settings.Get<bool>("Enabled"), Is.True);
        Assert.That(await settings.Get<string>("Missing"), Is.Null);

        var configuration = new ConfigurationManager();
        configuration.AddSqlite(db);
        Assert.That(configuration["App:Ui:Theme"], Is.EqualTo("light"));
        Assert.That(configuration.GetSection("App:Ui:Recent").GetChildren().Select(c => c.Value), Is.EqualTo(new[] { "c" }));
    }

    [Test]
    public async Task Writing_a_list_keeps_settings_whose_key_only_starts_with_its_name()
    {
        var services = new ServiceCollection();
        services.AddUserSettings((SettingsKey)"service").UseSqlite(Path.Combine(_dir, "settings.db"));
        using var provider = services.BuildServiceProvider();
        var settings = provider.GetRequiredService<ISettings>().Create("service", new SettingsPrefix("App"));

        await settings.Write("DnsBackup", "1.1.1.1");
        await settings.Write("Dns", new[] { "8.8.8.8" });

        Assert.That(await settings.Get<string>("DnsBackup"), Is.EqualTo("1.1.1.1"));
    }

    [Test]
    public async Task Migration_imports_the_old_json_section_once()
    {
        var db = Path.Combine(_dir, "settings.db");
        var json = Path.Combine(_dir, "old.json");
        File.WriteAllText(json, """{ "SettingsDto": { "KillSwitch": { "Enabled": true }, "Dns": [ "1.1.1.1" ] }, "Other": 1 }""");
        var services = new ServiceCollection();
        services.AddSingleton<IConfiguration>(new ConfigurationManager());
        services.AddUserSettings((SettingsKey)"service").UseSqlite(db)
            .AddMigration(Guid.NewGuid()).FromJson(json).FromSection("SettingsDto").MapAllKeys();
        using var provider = services.BuildServiceProvider();

        provider.GetRequiredService<IMigrationsRunner>().RunMigrations();
        File.WriteAllText(json, """{ "SettingsDto": { "KillSwitch": { "Enabled": false } } }""");
        provider.GetRequiredService<IMigrationsRunner>().RunMigrations();

        var settings = provider.GetRequiredService<ISettings>().Create("service", default);
        Assert.That(await settings.Get<bool>("KillSwitch:Enabled"), Is.True);
        Assert.That(await settings.Get<string[]>("Dns"), Is.EqualTo(new[] { "1.1.1.1" }));
        Assert.That(await settings.Get<int?>("Other"), Is.Null);
    }
}
