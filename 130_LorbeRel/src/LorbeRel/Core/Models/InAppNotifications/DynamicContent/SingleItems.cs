/*
 * Single-entry items and the buttons block, whose Add groups consecutive buttons into ButtonsList
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class Headline : BasicItem
{
    public Headline()
    {
        Type = ContentType.Headline;
    }
}

public class BodyText : ExtendedText
{
    public BodyText()
    {
        Type = ContentType.BodyText;
    }
}

public class ExtraText : ExtendedText
{
    public ExtraText()
    {
        Type = ContentType.ExtraText;
    }
}

public class ButtonsBlock : BasicItem
{
    public List<BasicItem> Items { get; set; } = new();

    public ButtonsBlock()
    {
        Type = ContentType.ButtonsBlock;
    }

    /// <summary>
    /// Only buttons and ExtraText are kept, and any other item is dropped without error. Adding
    /// primary, secondary, extra text, primary gives [list of two buttons, extra text, list of one
    /// button].
    /// </summary>
    public void Add(BasicItem newItem)
    {
        if (newItem is ButtonItem button)
        {
            AddButton(button);
        }

        if (newItem is ExtraText extraText)
        {
            Items.Add(extraText);
        }
    }

    private void AddButton(ButtonItem button)
    {
        if (Items.LastOrDefault() is ButtonsList lastItemIfButtonList)
        {
            lastItemIfButtonList.Items.Add(button);
        }
        else
        {
            Items.Add(new ButtonsList
            {
                Items = { button }
            });
        }
    }
}

/// <summary>
/// A run of adjacent buttons; its Type is Buttons, not ButtonsBlock.
/// </summary>
public class ButtonsList : BasicItem
{
    public List<ButtonItem> Items { get; set; } = new();

    public ButtonsList()
    {
        Type = ContentType.Buttons;
    }
}
