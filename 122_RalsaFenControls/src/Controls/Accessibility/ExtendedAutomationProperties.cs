using System.Windows;

namespace RalsaFen.Controls.Controls.Accessibility;


/// <summary>
/// Attached properties that let any element override the control type name that screen readers
/// announce.
/// </summary>
public static class ExtendedAutomationProperties
{
    /// <summary>
    /// Dependency property that holds an arbitrary string value used to indicate the type
    /// of the owner <see cref="DependencyObject" /> instead of using the default type information.
    /// </summary>
    public static readonly DependencyProperty CustomLocalizedTypeNameProperty =
        DependencyProperty.RegisterAttached(
            "CustomLocalizedTypeName",
            typeof(string),
            typeof(ExtendedAutomationProperties),
            new PropertyMetadata(null)
        );

    /// <summary>
    /// Dependency property that holds the value of a <see cref="NarratedTypePosition" />.
    /// This value describes where the <see cref="CustomLocalizedTypeNameProperty" /> value
    /// should be narrated, relative to other narrated information.
    /// </summary>
    public static readonly DependencyProperty CustomLocalizedTypePositionProperty =
        DependencyProperty.RegisterAttached(
            "CustomLocalizedTypePosition",
            typeof(NarratedTypePosition),
            typeof(ExtendedAutomationProperties),
            new PropertyMetadata(NarratedTypePosition.AfterName)
        );

    /// <summary>
    /// Sets the value of the property <see cref="CustomLocalizedTypeNameProperty" />.
    /// </summary>
    /// <param name="element">Element to set the property value on.</param>
    /// <param name="value">The new value of the property.</param>
    public static void SetCustomLocalizedTypeName(DependencyObject element, string value)
    {
        element.SetValue(CustomLocalizedTypeNameProperty, value);
    }

    /// <summary>
    /// Gets the value of the property <see cref="CustomLocalizedTypeNameProperty" />.
    /// </summary>
    /// <param name="element">Element to retrieve property value from.</param>
    /// <returns>
    /// Returns <c>string</c> that represents a custom value for localized control type.
    /// </returns>
    public static string GetCustomLocalizedTypeName(DependencyObject element)
    {
        return (string)element.GetValue(CustomLocalizedTypeNameProperty);
    }

    /// <summary>
    /// Gets the value of the property <see cref="CustomLocalizedTypeNameProperty" />
    /// or a fallback value if the custom value has not been set.
    /// </summary>
    /// <param name="element">Element to retrieve control type name from.</param>
    /// <param name="fallBackValue">Value to fall back to.</param>
    /// <returns>
    /// Returns <c>string</c> that represents a localized control type or provided fallback value.
    /// </returns>
    public static string GetCustomLocalizedTypeNameWithFallback(DependencyObject element, string fallBackValue)
    {
        var value = element.GetValue(CustomLocalizedTypeNameProperty);
        // An unset property reads as null, so the fallback applies; an explicitly set empty string
        // still overrides it.
        if (value != null)
        {
            return GetCustomLocalizedTypeName(element);
        }

        return fallBackValue;
    }

    /// <summary>
    /// Sets the value of the property <see cref="CustomLocalizedTypePositionProperty" />.
    /// </summary>
    /// <param name="element">Element to set the property value on.</param>
    /// <param name="value">The new value of the property.</param>
    public static void SetCustomLocalizedTypePosition(DependencyObject element, NarratedTypePosition value)
    {
        element.SetValue(CustomLocalizedTypePositionProperty, value);
    }

    /// <summary>
    /// Gets the value of the property <see cref="CustomLocalizedTypePositionProperty" />.
    /// </summary>
    /// <param name="element">Element to retrieve property value from.</param>
    /// <returns>
    /// Returns <see cref="NarratedTypePosition" /> that represents a position of the localized control type.
    /// </returns>
    public static NarratedTypePosition GetCustomLocalizedTypePosition(DependencyObject element)
    {
        return (NarratedTypePosition)element.GetValue(CustomLocalizedTypePositionProperty);
    }
}
