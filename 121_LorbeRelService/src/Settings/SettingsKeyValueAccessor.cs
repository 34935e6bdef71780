using System.IO;
using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using BrareVan.Liberation.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Service.Settings;

/// <summary>
/// Writes one key of a user's settings into that user's settings file under the service's user settings folder.
/// </summary>
public class SettingsKeyValueAccessor(ISettingsFileWriter settingsFileWriter) : IKeyValueAccessor
{
    public Task<bool> UpdateKeyValue(string userName, string key, string value) =>
        Task.FromResult(settingsFileWriter.Write([new SettingsRow(key, value)], Path.Combine(ApplicationPaths.ServiceConfig.UserSettingsFolderPath, userName)) > 0);
}
