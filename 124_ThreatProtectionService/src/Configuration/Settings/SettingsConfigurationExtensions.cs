/*
 * Registers the service's user settings under the key "threatProtectionSettingsDb", stored in the
 * SQLite database at the settings path. A migration takes the latest JSON settings file in the
 * user settings folder, reads its "SettingsDto" section and renames keys through
 * ThreatProtectionSettingsKeyMapper.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Liberation.Configuration;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using ThreatProtectionService.Configuration.Settings.Migration;

namespace ThreatProtectionService.Configuration.Settings;

internal static class SettingsConfigurationExtensions
{
    public static IServiceCollection ConfigureSettings(this IServiceCollection services)
    {
        services.AddUserSettings((SettingsKey)"threatProtectionSettingsDb")
            .UseSqlite(ApplicationPaths.SettingsPathWithDatabaseName)
            .AddMigration(Guid.Parse("b66d9113-389c-45ab-95f2-720f572d89f6"))
                .FromLatestJsonFile(ApplicationPaths.UserSettingsFolderPath)
                .FromSection("SettingsDto")
                .AddKeyMapper<ThreatProtectionSettingsKeyMapper>();
        return services;
    }
}
