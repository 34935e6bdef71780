/*
 * Declares an asynchronous enable/disable pair shaped like the WFP control contract, where
 * enabling alone returns a bool.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    public interface IThreatProtectionWFPGrpc
    {
        Task<bool> EnableThreatProtectionWFPRule();

        Task DisableThreatProtectionWFPRule();
    }
}
