namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

/// <summary>
/// Published in the app to stop the Threat Protection service; ResubscribeMqtt asks for a new
/// MQTT subscription once it stopped.
/// </summary>
public sealed record StopThreatProtectionServiceAndWaitForStatus(bool ResubscribeMqtt);
