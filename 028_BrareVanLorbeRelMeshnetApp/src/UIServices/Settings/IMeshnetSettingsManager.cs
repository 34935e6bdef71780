/*
 * Stores the multi-user turn-off setting and reports whether several OS users are active.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;

internal interface IMeshnetSettingsManager
{
    Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled);
    Task<bool> IsMultiOsUsersActive();
    Task<bool> IsMultiOsUsersActiveAndSettingEnabled();
}
