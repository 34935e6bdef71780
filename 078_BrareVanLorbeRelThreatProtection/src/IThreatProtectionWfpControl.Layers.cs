/*
 * Async contract for switching a WFP rule and the protection layers on or off.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
public interface IThreatProtectionWfpControl
{
    Task EnableWfpRule();
    /// <summary>
    /// Only this member returns a result, a bool.
    /// </summary>
    Task<bool> EnableThreatProtectionLayers();
    Task DisableWfpRule();
    Task DisableThreatProtectionLayers();
}
