/*
 * Mirrors the four async operations of IThreatProtectionWfpControl, but names the rule methods
 * with a ThreatProtection prefix.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

public interface IThreatProtectionWfpGrpc
{
    public Task EnableThreatProtectionWfpRule();

    public Task<bool> EnableThreatProtectionLayers();

    public Task DisableThreatProtectionWfpRule();
    public Task DisableThreatProtectionLayers();
}
