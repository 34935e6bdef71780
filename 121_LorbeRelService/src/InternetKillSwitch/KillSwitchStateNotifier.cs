/*
 * Publishes the kill switch setting to the state registry as "Advanced" or "Off", once after
 * startup and again on each later settings change. A value equal to the last published one is
 * skipped.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.States;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Service.InternetKillSwitch;

internal sealed class KillSwitchStateNotifier : IAfterStartup, IDisposable
{
    private const string EnabledMode = "Advanced";
    private const string DisabledMode = "Off";
    private readonly IStateRegistry _stateRegistry;
    private readonly IOptionsMonitor<ServiceSettings> _serviceSettings;
    private IDisposable? _settingsChangeHandler;
    private string _lastPublished = string.Empty;

    public KillSwitchStateNotifier(
        IStateRegistry stateRegistry,
        IOptionsMonitor<ServiceSettings> serviceSettings)
    {
        _stateRegistry = stateRegistry;
        _serviceSettings = serviceSettings;
    }

    public Task OnAfterStartup()
    {
        // The handler is registered before the initial publish. A change in between is still
        // published, and the duplicate check absorbs any repeat.
        _settingsChangeHandler = _serviceSettings.OnChange(settings => Publish(settings.InternetKillSwitch.IsEnabled));
        Publish(_serviceSettings.CurrentValue.InternetKillSwitch.IsEnabled);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        _settingsChangeHandler?.Dispose();
    }

    private void Publish(bool isEnabled)
    {
        string value = isEnabled ? EnabledMode : DisabledMode;
        // Unrelated settings changes still fire the handler. If the flag is still true, the value
        // stays "Advanced" and no Set is made.
        if (value == _lastPublished) return;
        _lastPublished = value;
        // _lastPublished is not locked, so calls are not synchronized.
        _stateRegistry.Set("vpn.killswitch", value);
    }
}
