namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

/// <summary>
/// A primary or secondary button block.
/// </summary>
public class Button : BaseContent
{
}
