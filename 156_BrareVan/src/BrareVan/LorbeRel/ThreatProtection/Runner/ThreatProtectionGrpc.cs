/*
 * Implements IThreatProtectionGrpc as an IServe<IThreatProtectionGrpc>. It forwards start and stop
 * to IThreatProtectionWindowsService, wrapped in a TpServiceStart or TpServiceStop query. The
 * returned ServiceState is not passed back to the caller, and the default empty version is passed
 * through unchanged.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.Runner;

public sealed class ThreatProtectionGrpc : IServe<IThreatProtectionGrpc>, IThreatProtectionGrpc
{
    private readonly IThreatProtectionWindowsService _service;

    public ThreatProtectionGrpc(IThreatProtectionWindowsService service)
    {
        _service = service;
    }

    public async Task StartThreatProtectionService(string version = "")
    {
        await _service.StartService(new TpServiceStart(version));
    }

    public async Task StopThreatProtectionService()
    {
        await _service.StopService(new TpServiceStop());
    }
}
