/*
 * Types a threat. Unknown is zero and the default, and it is kept apart from None, which means no
 * threat was found.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum ThreatTypeDto
{
    Unknown,
    None,
    Malware
}
