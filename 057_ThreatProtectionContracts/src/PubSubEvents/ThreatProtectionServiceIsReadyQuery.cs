namespace ThreatProtection.Contracts.PubSubEvents;

/// <summary>
/// Query for checking if threatprotection service is ready.
/// </summary>
public record ThreatProtectionServiceIsReadyQuery
{
}
