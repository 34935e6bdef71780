/*
 * Registers the threat protection user settings against the SQLite database at Consts.TpFilePath,
 * reached through the IPC-backed store. It then adds the threat protection, web protection and
 * anti-malware settings configurations and returns the collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration.Settings;

internal static class SettingsConfigurationExtensions
{
    public static IServiceCollection ConfigureSettings(
        this IServiceCollection services)
    {
        // The string key is cast to SettingsKey, and the path is the machine-wide database, not a
        // per-user one.
        services.AddUserSettings((SettingsKey)Consts.TpSettingsDbKey)
            .UseSqliteWithIpc(Consts.TpFilePath);

        return services.AddConfigForThreatProtectionSettings()
            .AddConfigForWebProtectionSettings()
            .AddConfigForAntiMalwareSettings();
    }
}
