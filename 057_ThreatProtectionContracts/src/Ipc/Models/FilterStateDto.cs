/*
 * Names four filter states with the same names and order as ReferrerFilterState, so the integers
 * match.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum FilterStateDto
{
    None,
    Blocked,
    Allowed,
    Custom
}
