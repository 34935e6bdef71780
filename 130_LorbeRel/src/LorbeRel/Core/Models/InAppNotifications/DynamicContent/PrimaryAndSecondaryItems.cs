/*
 * The item types that Content groups into blocks, plus the two button kinds. Each constructor sets
 * its own ContentType, so Type matches the concrete class from creation.
 */
using System.Collections.Generic;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class GroupedContentItem : ExtendedText
{
    public Indentation Indent { get; set; }
}

public class GroupedContentBlock : BasicItem
{
    public List<GroupedContentItem> Items { get; set; } = new();

    /// <summary>
    /// Leaves Type at BaseItem and the item list empty.
    /// </summary>
    public GroupedContentBlock() { }

    /// <summary>
    /// The block takes its Type from its first item, so a block started by a bullet item stays
    /// BulletAndText whatever is added later.
    /// </summary>
    public GroupedContentBlock(GroupedContentItem initialItem)
    {
        this.Type = initialItem.Type;
        Items.Add(initialItem);
    }
}


public class BulletAndTextItem : GroupedContentItem
{
    public StyleType Style { get; set; }

    public BulletAndTextItem()
    {
        Type = ContentType.BulletAndText;
    }
}

public class NumberAndTextItem : GroupedContentItem
{
    public int Number { get; set; }

    public NumberAndTextItem()
    {
        Type = ContentType.NumberAndText;
    }
}

public class IconAndTextItem : GroupedContentItem
{
    public string ImageName { get; set; } = string.Empty;

    public IconAndTextItem()
    {
        Type = ContentType.IconAndText;
    }
}

public class PrimaryButton : ButtonItem
{
    public PrimaryButton()
    {
        Type = ContentType.PrimaryButton;
    }
}

public class SecondaryButton : ButtonItem
{
    public SecondaryButton()
    {
        Type = ContentType.SecondaryButton;
    }
}
