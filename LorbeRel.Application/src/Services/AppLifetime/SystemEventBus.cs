using LorbeRel.Core.Interfaces.Events;
using LorbeRel.Core.Models.Application;
using Microsoft.Win32;

namespace LorbeRel.Application.Services.AppLifetime;

/// <summary> Windows power events (sleep and wake) as the app's <see cref="SystemPowerModes"/>. </summary>
public sealed class SystemEventBus : ISystemEventBus, IDisposable
{
    public event EventHandler<SystemPowerModes>? PowerModeChanged;

    public SystemEventBus()
    {
        SystemEvents.PowerModeChanged += OnPowerModeChanged;
    }

    private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        if (e.Mode == PowerModes.Resume || e.Mode == PowerModes.Suspend)
        {
            PowerModeChanged?.Invoke(this, e.Mode == PowerModes.Resume ? SystemPowerModes.Resume : SystemPowerModes.Suspend);
        }
    }

    public void Dispose() => SystemEvents.PowerModeChanged -= OnPowerModeChanged;
}
