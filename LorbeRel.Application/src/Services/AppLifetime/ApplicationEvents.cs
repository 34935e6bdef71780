using LorbeRel.Core.Contracts.Interfaces.Application;

namespace LorbeRel.Application.Services.AppLifetime;

/// <summary> The app's shutdown as its UI dispatcher starts it (an explicit shutdown, tray "Exit" or an update). </summary>
public class ApplicationEvents : IApplicationEvents
{
    public event EventHandler? ShutdownStarted
    {
        add => System.Windows.Application.Current?.Dispatcher.ShutdownStarted += value;
        remove => System.Windows.Application.Current?.Dispatcher.ShutdownStarted -= value;
    }
}
