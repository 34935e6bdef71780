/*
 * Declares operations for detecting, inspecting and removing WinDivert, where only removal is
 * asynchronous.
 */
using BrareVan.CaldeTo.Utils.Model;
using LorbeRel.Core.Models.WinDivert;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    public interface IThreatProtectionWinDivertControl
    {
        /// <summary>
        /// Detection yields a WinDivertType value rather than a plain yes/no.
        /// </summary>
        WinDivertType DetectWinDivert();

        Task RemoveWinDivert();

        ServiceDescriptor GetInstalledWinDivert();

        string GetInstallDirectory();
    }
}
