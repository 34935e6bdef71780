/*
 * Base of every dynamic content item; the subclasses overwrite Type in their constructors.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class BasicItem
{
    public ContentType Type { get; set; } = ContentType.BaseItem;

    public string Text { get; set; } = string.Empty;
}
