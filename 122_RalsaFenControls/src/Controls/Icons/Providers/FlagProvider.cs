namespace RalsaFen.Controls.Controls.Icons.Providers
{
    using System;
    using System.Windows;

    /// <summary>
    /// Provides access to flag icons from a resource dictionary.
    /// </summary>
    /// <remarks>The <see cref="FlagProvider"/> class loads a resource dictionary containing flag icons and
    /// makes them available for use. The icons are loaded from the dictionary at the specified <see
    /// cref="IconDictionaryPath"/>.</remarks>
    public sealed class FlagProvider : ResourceDictionary
    {
        /// <summary>
        /// Defines the file path to the icon dictionary resource.
        /// </summary>
        internal const string IconDictionaryPath = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Icons/Flags.xaml";

        /// <summary>
        /// Initializes a new instance of the <see cref="FlagProvider"/> class.
        /// </summary>
        public FlagProvider()
        {
            // Setting Source loads the whole flag dictionary at construction; every instance
            // parses the XAML again, so share one instance where possible.
            this.Source = new Uri(IconDictionaryPath, UriKind.Absolute);
        }
    }
}
