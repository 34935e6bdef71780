/*
 * Names four referrer filter states, which take the values 0 to 3 in declaration order.
 */
namespace ThreatProtection.Contracts.Ipc.Enums;

public enum ReferrerFilterState
{
    None,
    Blocked,
    Allowed,
    Custom
}
