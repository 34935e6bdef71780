using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;

/// <summary>
/// A file-protection event the TP service sent to the app.
/// </summary>
public sealed record FileActivityEvent(FileActivityType FileActivityType, string? Name);
