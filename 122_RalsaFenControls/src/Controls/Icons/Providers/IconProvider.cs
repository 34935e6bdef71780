namespace RalsaFen.Controls.Controls.Icons.Providers
{
    using System;
    using System.Windows;

    /// <summary>
    /// Provides access to a collection of icons defined in a resource dictionary.
    /// </summary>
    /// <remarks>The <see cref="IconProvider"/> class loads a resource dictionary containing icons and
    /// makes them available for use. The icons are sourced from a predefined file specified by the <see
    /// cref="IconDictionaryPath"/>.</remarks>
    public sealed class IconProvider : ResourceDictionary
    {
        /// <summary>
        /// Defines the file path to the icon dictionary resource.
        /// </summary>
        internal const string IconDictionaryPath = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Icons/Icons.xaml";

        /// <summary>
        /// Initializes a new instance of the <see cref="IconProvider"/> class.
        /// </summary>
        public IconProvider()
        {
            // Setting Source at construction means the dictionary can be merged straight from XAML
            // with no further setup; a wrong assembly or path fails when the dictionary is
            // created.
            this.Source = new Uri(IconDictionaryPath, UriKind.Absolute);
        }
    }
}
