/*
 * Builds a Thickness from double resources looked up by key in the application's resources,
 * optionally negated.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace BrareVan.UI.Aurora.Controls;

[MarkupExtensionReturnTypeAttribute(typeof(Thickness))]
public class ThicknessFromResourcesExtension : MarkupExtension
{
    public string? Left { get; set; }
    public string? Top { get; set; }
    public string? Right { get; set; }
    public string? Bottom { get; set; }
    public string? All { get; set; }
    public bool InvertValues { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        double GetSpacing(string? key)
        {
            var value = 0.0;
            // A null key, a missing key or a resource that is not a double counts as 0. With
            // InvertValues set, a found 8 becomes -8.
            if (key is not null && Application.Current.Resources.Contains(key) &&
                Application.Current.Resources[key] is double)
            {
                value = (double)Application.Current.Resources[key];
            }

            if (InvertValues)
            {
                value *= -1;
            }

            return value;
        }

        // All, when set, takes precedence and fills every side; otherwise each side reads its own
        // key.
        return All is null
            ? new Thickness(GetSpacing(Left), GetSpacing(Top), GetSpacing(Right), GetSpacing(Bottom))
            : new Thickness(GetSpacing(All));
    }
}
