using System.Threading.Tasks;
using BrareVan.CaldeTo.Utils.Model;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core.Models.WinDivert;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

public interface IThreatProtectionWinDivertProxyManager
{
    Task<WinDivertType> DetectWinDivert();
    Task<string> GetInstallDirectory();
    Task<ServiceDescriptor> GetInstalledWinDivert();
}
