namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

/// <summary>
/// The state a main-zone tab icon shows. The members up to Default match RalsaFen's control State by
/// name and value (054 converts one into the other).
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
    None,
    Default,
    Disabled
}
