using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Services.AppLifetime;

/// <summary> Ends the desktop app on its UI thread (the app shuts down only explicitly). </summary>
public class LifeCycleManager : ILifeCycleManager
{
    public void ShutdownApp()
    {
        var app = System.Windows.Application.Current;
        app?.Dispatcher.Invoke(app.Shutdown);
    }
}
