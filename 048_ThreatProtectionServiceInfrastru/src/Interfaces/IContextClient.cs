/*
 * Contract for switching one blockable protection category on or off.
 */
using ThreatProtection.Contracts;

namespace ThreatProtectionService.Infrastructure.Interfaces;

public interface IContextClient
{
    void SetBlockableCategory(BlockableCategory category, bool enabled);
}
