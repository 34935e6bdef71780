using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

/// <summary>
/// Published in the app for each file-protection event of the service.
/// </summary>
public sealed class FileActivityDetected : global::LorbeRel.Core.Interfaces.Messaging.IBaseEvent
{
    public FileActivityType DetectionState { get; init; }
    public string? FileName { get; init; }
}
