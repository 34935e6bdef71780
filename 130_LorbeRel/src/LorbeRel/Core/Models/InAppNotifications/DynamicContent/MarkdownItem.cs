/*
 * A span marked by lower and upper integer bounds; the subclasses tag it as bold or as a link with
 * an optional analytics key.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class MarkdownItem
{
    public int LowerBound { get; set; }

    public int UpperBound { get; set; }
}

public class BoldMarkdownItem : MarkdownItem;

public class LinkMarkdownItem : MarkdownItem
{
    public string Link { get; set; }

    public string? AnalyticsKey { get; set; }
}
