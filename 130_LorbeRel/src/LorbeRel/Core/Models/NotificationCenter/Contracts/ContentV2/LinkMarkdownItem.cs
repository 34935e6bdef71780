namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

/// <summary>
/// A markdown span of type hyperlink.
/// </summary>
public class LinkMarkdownItem : MarkdownItem
{
}
