using System.Windows;

namespace RalsaFen.Controls.Controls
{
    /// <summary>
    /// Provides extended automation properties and methods to enhance the accessibility of UI elements.
    /// </summary>
    public static class ExtendedAutomationProperties
    {
        /// <summary>
        /// Dependency property for setting the custom localized type name of a UI element.
        /// </summary>
        public static readonly DependencyProperty CustomLocalizedTypeNameProperty =
            DependencyProperty.RegisterAttached(
                "CustomLocalizedTypeName",
                typeof(string),
                typeof(ExtendedAutomationProperties),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Sets the custom localized type name for a UI element.
        /// </summary>
        /// <param name="element">The UI element to set the custom localized type name for.</param>
        /// <param name="value">The custom localized type name.</param>
        public static void SetCustomLocalizedTypeName(DependencyObject element, string value)
        {
            // A null value is stored as given, because the property is typed as string and does
            // not coerce it.
            element.SetValue(CustomLocalizedTypeNameProperty, value);
        }

        /// <summary>
        /// Gets the custom localized type name for a UI element.
        /// </summary>
        /// <param name="element">The UI element to retrieve the custom localized type name from.</param>
        /// <returns>The custom localized type name.</returns>
        public static string GetCustomLocalizedTypeName(DependencyObject element)
        {
            // An element that never had the property set returns the registered default of an
            // empty string rather than null. Callers should therefore test for empty when deciding
            // whether a custom name applies.
            return (string)element.GetValue(CustomLocalizedTypeNameProperty);
        }
    }
}
