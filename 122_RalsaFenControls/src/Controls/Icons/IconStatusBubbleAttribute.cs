/*
 * Marks a field, read by Icon from its IconTypes value, with the size of status bubble that the
 * icon's template should show.
 */
using System;
using JetBrains.Annotations;

namespace RalsaFen.Controls.Controls.Icons
{
    [UsedImplicitly]
    [AttributeUsage(AttributeTargets.Field)]
    internal class IconStatusBubbleAttribute : Attribute
    {
        public IconStatusBubbleSize Size { get; }

        public IconStatusBubbleAttribute(IconStatusBubbleSize size)
        {
            Size = size;
        }
    }
}
