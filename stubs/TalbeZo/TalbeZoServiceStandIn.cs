// Stand-in for the native talbezosvc.dll (Run/Stop of the TalbeZo DNS configurator service), which
// exists only on Windows. Picked instead of TalbeZoServiceWrapper when !OperatingSystem.IsWindows();
// it configures nothing and only keeps whether it runs.
using BrareVan.TalbeZo.Service.DLL.Wrapper;

namespace BrareVan.TalbeZo.Stubs;

public class TalbeZoServiceStandIn : ITalbeZoServiceWrapper
{
    public bool IsRunning { get; private set; }

    public void Run() => IsRunning = true;

    public void Stop() => IsRunning = false;
}
