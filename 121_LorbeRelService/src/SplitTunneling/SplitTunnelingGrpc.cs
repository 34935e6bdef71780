using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using LorbeRel.Core.SplitTunneling;
using LorbeRel.Service.Contracts.Interfaces.SplitTunneling;
using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.SplitTunneling;

/// <summary>
/// Pipe endpoint of the split tunneling service: the app sets its settings and asks for the status.
/// </summary>
public class SplitTunnelingGrpc : IServe<ISplitTunnelingGrpc>, ISplitTunnelingGrpc
{
    private readonly ISplitTunnelingService _splitTunnelingService;

    public SplitTunnelingGrpc(ISplitTunnelingService splitTunnelingService)
    {
        _splitTunnelingService = splitTunnelingService;
    }

    public Task SetSplitTunnelingSettings(SplitTunnelingSettings settings, string? currentRunningClientApp)
    {
        _splitTunnelingService.SetSplitTunnelingSettings(settings, currentRunningClientApp);
        return Task.CompletedTask;
    }

    public Task<SplitTunnelingStatus> GetSplitTunnelingStatus() => Task.FromResult(_splitTunnelingService.GetSplitTunnelingStatus());
}
