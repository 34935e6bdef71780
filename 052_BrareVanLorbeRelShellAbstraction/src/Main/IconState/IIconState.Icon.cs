namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

public enum BubbleState
{
    /// <summary>
    /// None is the default value of the enum.
    /// </summary>
    None,
    Ok,
    Attention,
}
