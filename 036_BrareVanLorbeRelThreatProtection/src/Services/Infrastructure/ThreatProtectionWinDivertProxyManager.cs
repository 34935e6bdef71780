/*
 * Provides the WinDivert queries by delegating each one, unchanged, to an
 * IThreatProtectionWinDivertProxyClient, the interface that ThreatProtectionWinDivertProxyClient
 * implements, and adds no logic of its own.
 */
using System.Threading.Tasks;
using BrareVan.CaldeTo.Utils.Model;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core.Models.WinDivert;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal class ThreatProtectionWinDivertProxyManager : IThreatProtectionWinDivertProxyManager
{
    /// <summary>
    /// Every method forwards here, so calls go from manager to client to the gRPC interface, with
    /// no caching, retries or error handling at either of these two layers.
    /// </summary>
    private readonly IThreatProtectionWinDivertProxyClient _threatProtectionWinDivertProxyClient;

    public ThreatProtectionWinDivertProxyManager(IThreatProtectionWinDivertProxyClient threatProtectionWinDivertProxyClient)
    {
        _threatProtectionWinDivertProxyClient = threatProtectionWinDivertProxyClient;
    }

    public async Task<WinDivertType> DetectWinDivert()
    {
        return await _threatProtectionWinDivertProxyClient.DetectWinDivert();
    }

    public async Task<string> GetInstallDirectory()
    {
        return await _threatProtectionWinDivertProxyClient.GetInstallDirectory();
    }

    public async Task<ServiceDescriptor> GetInstalledWinDivert()
    {
        return await _threatProtectionWinDivertProxyClient.GetInstalledWinDivert();
    }
}
