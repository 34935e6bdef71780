namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

public enum BubbleState
{
    /// <summary>
    /// None is the default value of the enum.
    /// </summary>
    None,
    Ok,
    Attention,
    // Names the dashboard (049) and threat protection (036) tabs use.
    Hidden,
    Success,
    Error,
}
