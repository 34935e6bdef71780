// Stand-in for the native talbezocontrol.dll (TalbeZoStart/TalbeZoStop/TalbeZoStarted), which
// exists only on Windows. Picked instead of TalbeZoWrapper when !OperatingSystem.IsWindows(); it
// starts no tunnel and only keeps whether it was started.
using BrareVan.TalbeZo.API.Wrapper;

namespace BrareVan.TalbeZo.Stubs;

public class TalbeZoStandIn : ITalbeZoWrapper
{
    private bool _started;

    public void Start(params string[] args) => _started = true;

    public void Stop() => _started = false;

    public bool isStarted() => _started;
}
