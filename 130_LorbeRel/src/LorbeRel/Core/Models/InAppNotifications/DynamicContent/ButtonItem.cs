/*
 * A content item carrying a hyperlink and an optional analytics key.
 */
namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class ButtonItem : BasicItem
{
    public string Hyperlink { get; set; }

    public string? AnalyticsKey { get; set; }
}
