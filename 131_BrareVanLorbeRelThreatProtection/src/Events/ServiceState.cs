using System.ServiceProcess;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;

/// <summary>
/// The Threat Protection service's status after a start or stop; null when it is not installed or the step failed.
/// </summary>
public record ServiceState(ServiceControllerStatus? Status);
