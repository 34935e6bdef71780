/*
 * Queries WinDivert detection, the install directory and installed service details through
 * IThreatProtectionWinDivertGrpc, passing each call straight through with no arguments, retries or
 * error handling.
 */
using System.Threading.Tasks;
using BrareVan.CaldeTo.Utils.Model;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core.Models.WinDivert;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal class ThreatProtectionWinDivertProxyClient : IThreatProtectionWinDivertProxyClient
{
    /// <summary>
    /// Unlike the WFP client, this gRPC interface is injected directly rather than reached through
    /// pipe discovery, so results and exceptions come straight from it.
    /// </summary>
    private readonly IThreatProtectionWinDivertGrpc _threatProtectionWinDivertGrpc;

    public ThreatProtectionWinDivertProxyClient(IThreatProtectionWinDivertGrpc threatProtectionWinDivertGrpc)
    {
        _threatProtectionWinDivertGrpc = threatProtectionWinDivertGrpc;
    }

    public async Task<WinDivertType> DetectWinDivert()
    {
        return await _threatProtectionWinDivertGrpc.DetectWinDivert();
    }

    public async Task<string> GetInstallDirectory()
    {
        return await _threatProtectionWinDivertGrpc.GetInstallDirectory();
    }

    public async Task<ServiceDescriptor> GetInstalledWinDivert()
    {
        return await _threatProtectionWinDivertGrpc.GetInstalledWinDivert();
    }
}
