namespace RalsaFen.Controls.Controls;

/// <summary>
/// Status shown by badges, bars and icons.
/// </summary>
public enum State
{
    Attention,
    Caution,
    Critical,
    Info,
    InfoSecondary,
    Success,
    Inactive,
    Neutral,
    SuccessNeutral,
    AttentionNeutral,
    CriticalNeutral,
    // No state shown / the plain state (076, 119).
    None,
    Default,
    // Alert state of the Dark Web Monitor tab icon (119).
    Error,
}
