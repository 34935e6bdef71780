/*
 * Makes the WinDivert queries of IThreatProtectionWinDivertControl available as task-returning
 * methods on the served interface. Removal is not offered here, so callers of this interface can
 * only inspect WinDivert.
 */
using BrareVan.Communication.Pipes;
using BrareVan.CaldeTo.Utils.Model;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using LorbeRel.Core.Models.WinDivert;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public sealed class ThreatProtectionWinDivertGrpc : IServe<IThreatProtectionWinDivertGrpc>, IThreatProtectionWinDivertGrpc
{
    private readonly IThreatProtectionWinDivertControl _winDivertControl;

    public ThreatProtectionWinDivertGrpc(IThreatProtectionWinDivertControl winDivertControl)
    {
        _winDivertControl = winDivertControl;
    }
    
    public Task<WinDivertType> DetectWinDivert()
    {
        // The control call runs synchronously on the caller's thread, and Task.FromResult wraps
        // its value in a completed task, so nothing is offloaded as in the WFP adapter.
        return Task.FromResult(_winDivertControl.DetectWinDivert());
    }
    
    public Task<ServiceDescriptor> GetInstalledWinDivert()
    {
        return Task.FromResult(_winDivertControl.GetInstalledWinDivert());
    }

    public Task<string> GetInstallDirectory()
    {
        return Task.FromResult(_winDivertControl.GetInstallDirectory());
    }
}
