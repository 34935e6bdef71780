/*
 * Event data carrying a button item's hyperlink, which is fixed at construction.
 */
using System;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public sealed class ButtonItemEventArgs : EventArgs
{
    public string Hyperlink { get; }

    public ButtonItemEventArgs(string hyperLink)
    {
        Hyperlink = hyperLink;
    }
}
