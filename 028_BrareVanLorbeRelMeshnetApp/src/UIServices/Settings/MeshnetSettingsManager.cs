/*
 * Keeps the meshnet multi-user turn-off setting and answers whether it applies right now. The
 * setter writes the flag to the meshnet user config store and then to the service settings
 * manager, so both hold the same value.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;

internal class MeshnetSettingsManager : IMeshnetSettingsManager
{
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IServiceSettingsManager _settingsManager;
    private readonly IMeshnetService _service;

    public MeshnetSettingsManager(IMeshnetUserConfigStore meshnetUserConfig, IServiceSettingsManager settingsManager, IMeshnetService service)
    {
        _meshnetUserConfig = meshnetUserConfig;
        _settingsManager = settingsManager;
        _service = service;
    }

    public async Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
    {
        await _meshnetUserConfig.SetMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled);
        _settingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled);
    }

    public async Task<bool> IsMultiOsUsersActive()
    {
        // On windows logged in users are iterated explicitly.
        var activeUsers = await _service.GetWindowsLoggedInUsers();
        // A null array counts as zero users, and only two or more users give true, so a single
        // logged-in user returns false.
        return (activeUsers?.Length ?? 0) > 1;
    }

    public async Task<bool> IsMultiOsUsersActiveAndSettingEnabled()
    {
        var meshnetMultiUserTurnOffEnabled = await _meshnetUserConfig.GetMultiUserTurnOffEnabled();
        // The && short-circuits, so the service is asked for logged-in users only when the stored
        // flag is true.
        return meshnetMultiUserTurnOffEnabled && await IsMultiOsUsersActive();
    }
}
