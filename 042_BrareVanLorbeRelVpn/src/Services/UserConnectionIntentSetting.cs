/*
 * Persists whether the user's last connection intent was to connect, as a boolean under
 * LastUserIntentWasToConnect in a settings scope created with the ConnectionIntent key and prefix;
 * reads and writes go straight through to that scope.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.LorbeRel.Vpn.Services;

internal sealed class UserConnectionIntentSetting : IUserConnectionIntentSetting
{
    private readonly ISettings _settings;

    public UserConnectionIntentSetting(ISettings settings)
    {
        _settings = settings.Create((SettingsKey)"ConnectionIntent", new SettingsPrefix("ConnectionIntent"));
    }

    public Task<bool> GetLastUserIntentWasToConnect()
    {
        return _settings.Get<bool>("LastUserIntentWasToConnect");
    }

    public Task SetLastUserIntentWasToConnect(bool intentWasToConnect)
    {
        return _settings.Write("LastUserIntentWasToConnect", intentWasToConnect);
    }
}
