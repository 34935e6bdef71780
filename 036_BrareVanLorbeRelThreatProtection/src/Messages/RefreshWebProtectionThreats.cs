using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages;

/// <summary>Asks the web threats in the unified threat list to reload from the service.</summary>
public sealed record RefreshWebProtectionThreats : IBaseEvent;
