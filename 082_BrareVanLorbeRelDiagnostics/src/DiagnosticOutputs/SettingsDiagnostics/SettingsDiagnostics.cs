using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.SettingsDiagnostics;

/// <summary>
/// Lists the settings of every SQLite settings file in a folder (the app's by default), one table
/// per file; a file that cannot be read is named as such.
/// </summary>
public class SettingsDiagnostics(ISqliteSettings sqliteSettings, string settingsFolder) : IDiagnostics
{
    public SettingsDiagnostics(ISqliteSettings sqliteSettings)
        : this(sqliteSettings, Path.Combine(Paths.LocalAppDataFolder, Paths.SettingsFolderName))
    {
    }

    public Task<IEnumerable<string>> Output()
    {
        if (!Directory.Exists(settingsFolder))
        {
            return Task.FromResult<IEnumerable<string>>(["No settings found".ToMarkdownItalic()]);
        }

        var lines = Directory.GetFiles(settingsFolder).Order().Select(file =>
            sqliteSettings.GetKeys(file) is { } settings
                ? settings.Select(s => (s.Key, (object?)s.Value.SanitizeText())).ToMarkdownTable().ToMarkdownSection(Path.GetFileName(file))
                : "Not readable".ToMarkdownItalic().ToMarkdownSection(Path.GetFileName(file)));
        return Task.FromResult<IEnumerable<string>>(lines.ToArray());
    }
}

/// <summary>
/// The service's user settings files.
/// </summary>
public class SystemSettingsDiagnostics(string serviceUserSettingsFolder, Microsoft.Extensions.Logging.ILoggerFactory loggerFactory)
    : SettingsDiagnostics(new SqliteSettings(Microsoft.Extensions.Logging.LoggerFactoryExtensions.CreateLogger<SqliteSettings>(loggerFactory)), serviceUserSettingsFolder);
