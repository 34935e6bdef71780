using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.SplitTunneling;

public interface ISplitTunnelingGrpc
{
    Task SetSplitTunnelingSettings(SplitTunnelingSettings settings, string? currentRunningClientApp);

    Task<SplitTunnelingStatus> GetSplitTunnelingStatus();
}
