/*
 * Declares asynchronous counterparts of the WinDivert control queries, omitting removal; each
 * member wraps the same result type in a Task.
 */
using BrareVan.CaldeTo.Utils.Model;
using LorbeRel.Core.Models.WinDivert;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    public interface IThreatProtectionWinDivertGrpc
    {
        Task<WinDivertType> DetectWinDivert();

        Task<ServiceDescriptor> GetInstalledWinDivert();

        Task<string> GetInstallDirectory();
    }
}
