namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

/// <summary>
/// Whether the user already accepted or declined a state change a demander asked for.
/// </summary>
public enum StateProgress
{
    None,
    Accepted,
    Declined,
}
