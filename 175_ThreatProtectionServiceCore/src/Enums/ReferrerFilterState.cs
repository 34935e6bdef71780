/*
 * Lists the filter states a referrer can be in.
 */
namespace ThreatProtectionService.Core.Enums;

public enum ReferrerFilterState
{
    None,
    Blocked,
    Allowed,
    Custom,
}
