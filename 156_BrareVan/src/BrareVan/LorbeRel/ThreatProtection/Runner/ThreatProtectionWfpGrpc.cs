/*
 * Adapts the WFP rule and threat-protection layer controls to asynchronous task methods under the
 * served interface. Each method forwards to the injected IThreatProtectionWfpControl and keeps no
 * state of its own.
 */
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public sealed class ThreatProtectionWfpGrpc : IServe<IThreatProtectionWfpGrpc>, IThreatProtectionWfpGrpc
{
    private readonly IThreatProtectionWfpControl _wfpControl;

    public ThreatProtectionWfpGrpc(IThreatProtectionWfpControl wfpControl)
    {
        _wfpControl = wfpControl;
    }

    public async Task EnableThreatProtectionWfpRule()
    {
        // Task.Run moves the synchronous control call onto the thread pool, and awaiting it lets
        // any exception from the control reach the caller.
        await Task.Run(_wfpControl.EnableWfpRule);
    }

    public async Task<bool> EnableThreatProtectionLayers()
    {
        return await Task.Run(_wfpControl.EnableThreatProtectionLayers);
    }

    public async Task DisableThreatProtectionWfpRule()
    {
        await Task.Run(_wfpControl.DisableWfpRule);
    }

    public async Task DisableThreatProtectionLayers()
    {
        await Task.Run(_wfpControl.DisableThreatProtectionLayers);
    }
}
