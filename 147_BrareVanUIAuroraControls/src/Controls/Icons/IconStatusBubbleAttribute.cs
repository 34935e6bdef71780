using System;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
///     Specifies the status bubble size for a specific icon.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class IconStatusBubbleAttribute : Attribute
{
    public IconStatusBubbleSize Size { get; }

    /// <summary>
    /// Applied only to fields; the size is fixed at construction and read-only afterwards.
    /// </summary>
    public IconStatusBubbleAttribute(IconStatusBubbleSize size)
    {
        Size = size;
    }
}
