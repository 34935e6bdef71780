using System;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
///     Specifies the size for a specific icon.
///     This is used by the preview app.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
internal class SizeAttribute : Attribute
{
    public double Height { get; }
    public double Width { get; }

    /// <summary>
    /// Height comes before width here, the reverse of the usual width-then-height order, so
    /// argument order matters at call sites.
    /// </summary>
    public SizeAttribute(double height, double width)
    {
        Height = height;
        Width = width;
    }
}
