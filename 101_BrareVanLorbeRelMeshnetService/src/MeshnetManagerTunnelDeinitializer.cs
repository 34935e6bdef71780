/*
 * On shutdown, turns meshnet off and then removes the rules it applied, in that order; if
 * DisableMeshnet throws, DisableAppliedRules does not run. Weight places this step among the other
 * ordered steps.
 */
using BrareVan.LorbeRel.Startup.Ordering;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.ServiceProxy.Meshnet;

namespace BrareVan.LorbeRel.Meshnet.Service;

public class MeshnetManagerTunnelDeinitializer : IBeforeShutdown, IOrderedStep
{
    private readonly IMeshnetManagerTunnelGrpc _meshnetManagerTunnel;

    public MeshnetManagerTunnelDeinitializer(IMeshnetManagerTunnelGrpc meshnetManagerTunnel)
    {
        _meshnetManagerTunnel = meshnetManagerTunnel;
    }

    public int Weight => 100;

    public async Task OnBeforeShutdown(CancellationToken ct)
    {
        await _meshnetManagerTunnel.DisableMeshnet();
        await _meshnetManagerTunnel.DisableAppliedRules();
    }
}
