/*
 * Keeps local network blocking in line with a stored setting. After initialization it reads the
 * setting and applies it, and SetLocalNetworkBlock saves a new value before applying it. Applying
 * means calling Block or Unblock on the blocker.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using BrareVan.LorbeRel.Startup.Ordering;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.LocalNetworking;

public class LocalNetworkBlockSettingsManager : IAfterInit, IOrderedStep
{
    private readonly ILogger _log;
    private readonly ILocalNetworkBlocker _localNetworkBlocker;
    private readonly ISettingsManager _settingsManager;

    public LocalNetworkBlockSettingsManager(ILocalNetworkBlocker localNetworkBlocker, ISettingsManager settingsManager, ILogger<LocalNetworkBlockSettingsManager> logger)
    {
        _log = logger;
        _localNetworkBlocker = localNetworkBlocker;
        _settingsManager = settingsManager;
    }

    public Task SetLocalNetworkBlock(bool enable)
    {
        // The setting is saved before the toggle, so the stored value changes even if blocking
        // then fails.
        _settingsManager.SetLocalNetworkBlockSettings(enable);
        return ToggleBlock(enable);
    }

    private Task ToggleBlock(bool enable)
    {
        if (enable)
        {
            _log.LogInformation("Blocking local network.");
            return _localNetworkBlocker.Block();
        }

        _log.LogInformation("Unblocking local network.");
        return _localNetworkBlocker.Unblock();
    }

    public Task OnAfterInit()
    {
        bool localNetworkBlockSettings = _settingsManager.GetLocalNetworkBlockSettings();

        return ToggleBlock(localNetworkBlockSettings);
    }

    /// <summary>
    /// Orders this after-init step relative to other ordered steps.
    /// </summary>
    public int Weight => 40;
}
