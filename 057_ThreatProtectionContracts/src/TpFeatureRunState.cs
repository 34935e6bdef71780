namespace ThreatProtection.Contracts;

/// <summary>
/// Run state of a Threat Protection feature as the UI tracks it. The state store writes the
/// feature states as the text "Running" or "Stopped".
/// </summary>
public enum TpFeatureRunState
{
    NotSet,
    Stopped,
    Running,
    Started,
    Pending,
    Enabled,
    Disabled,
    On,
    Off,
    Normal,
    NwOnly,
}
