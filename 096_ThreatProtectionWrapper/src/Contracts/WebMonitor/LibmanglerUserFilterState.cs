/*
 * Filter states numbered from 1, matching the integers WrapperMapper converts, which also accept
 * 4.
 */
namespace ThreatProtection.Wrapper.Contracts.WebMonitor;

public enum LibmanglerUserFilterState
{
    None = 1,
    Blocked = 2,
    Allowed = 3,
}
