/*
 * Mirrors the internet kill switch setting into the state registry under "vpn.killswitch" as one
 * of two mode strings. It does this once after startup and again on each change notification. Both
 * paths read the current value from the settings manager and pass it to Publish. Publish skips the
 * write when the mode matches the last one written.
 */
using System;
using System.Threading;
using BrareVan.LorbeRel.Infrastructure.States;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Settings;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Vpn.States;

/// <summary>
/// Publishes the current kill switch mode to the state registry.
/// </summary>
internal sealed class KillSwitchStateNotifier :
    IAfterStartup,
    IEventHandler<InternetKillSwitchChanged>
{
    private const string EnabledMode = "Advanced";
    private const string DisabledMode = "Off";

    private readonly IStateRegistry _stateRegistry;
    private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
    /// <summary>
    /// Null until the first Publish, so the first call always writes to the registry.
    /// </summary>
    private string? _lastPublished;

    public KillSwitchStateNotifier(
        IStateRegistry stateRegistry,
        IKillSwitchSettingsManager killSwitchSettingsManager)
    {
        _stateRegistry = stateRegistry;
        _killSwitchSettingsManager = killSwitchSettingsManager;
    }

    public async Task OnAfterStartup()
    {
        var killSwitchEnabled = await _killSwitchSettingsManager
            .GetInternetKillSwitchEnabled().ConfigureAwait(false);
        Publish(killSwitchEnabled);
    }

    public async Task Handle(InternetKillSwitchChanged notification, CancellationToken token) =>
        Publish(await _killSwitchSettingsManager.GetInternetKillSwitchEnabled());

    private void Publish(bool isEnabled)
    {
        var mode = isEnabled ? EnabledMode : DisabledMode;
        // If the setting is reported enabled twice in a row, the second call sees "Advanced"
        // already stored and returns without calling Set.
        if (mode == _lastPublished)
        {
            return;
        }

        _lastPublished = mode;
        _stateRegistry.Set("vpn.killswitch", mode, true);
    }
}
