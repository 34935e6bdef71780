using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Extensions;

/// <summary>
/// An extension to the <see cref="AutomationProperties"/> attached dependency object that allows
/// the override of the default localized type name, which is the name of the control. With this
/// extension you can override that with whatever you like.
/// </summary>
public static class ExtendedAutomationProperties
{
    /// <summary>
    /// Attached string with no default; a null value means no custom type name was set, which
    /// GetCustomLocalizedTypeNameWithFallback treats as "use the fallback".
    /// </summary>
    public static readonly DependencyProperty CustomLocalizedTypeNameProperty =
        DependencyProperty.RegisterAttached("CustomLocalizedTypeName", typeof(string),
            typeof(ExtendedAutomationProperties), new PropertyMetadata(null));

    /// <summary>
    /// Where the narrated type name goes relative to the element's name; defaults to AfterName when
    /// never set.
    /// </summary>
    public static readonly DependencyProperty CustomLocalizedTypePositionProperty =
        DependencyProperty.RegisterAttached("CustomLocalizedTypePosition",
            typeof(NarratedTypePosition), typeof(ExtendedAutomationProperties),
            new PropertyMetadata(NarratedTypePosition.AfterName));

    public static void SetCustomLocalizedTypeName(DependencyObject element, string? value)
        => element.SetValue(CustomLocalizedTypeNameProperty, value);

    public static string? GetCustomLocalizedTypeName(DependencyObject element) => (string?)element.GetValue(CustomLocalizedTypeNameProperty);

    /// <summary>
    /// Returns the fallback only when the attached value is null; an empty string counts as set and
    /// is returned as is, not replaced by the fallback.
    /// </summary>
    public static string? GetCustomLocalizedTypeNameWithFallback(DependencyObject element, string? fallBackValue)
    {
        if (element.GetValue(CustomLocalizedTypeNameProperty) != null)
        {
            return GetCustomLocalizedTypeName(element);
        }

        return fallBackValue;
    }

    public static void SetCustomLocalizedTypePosition(DependencyObject element, NarratedTypePosition value)
        => element.SetValue(CustomLocalizedTypePositionProperty, value);

    public static NarratedTypePosition GetCustomLocalizedTypePosition(DependencyObject element)
        => (NarratedTypePosition)element.GetValue(CustomLocalizedTypePositionProperty);
}
