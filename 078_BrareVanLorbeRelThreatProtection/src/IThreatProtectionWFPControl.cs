/*
 * Declares an asynchronous contract for switching a WFP rule on and off.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts
{
    public interface IThreatProtectionWFPControl
    {
        /// <summary>
        /// Only enabling reports an outcome, as a bool.
        /// </summary>
        Task<bool> EnableWFPRule();

        Task DisableWFPRule();
    }
}
