namespace RalsaFen.Controls.Controls.Icons.Providers
{
    using System;
    using System.Windows;

    /// <summary>
    /// Represents a provider for flag icons.
    /// </summary>
    public sealed class FlagIconProvider : ResourceDictionary
    {
        /// <summary>
        /// The path to the icon dictionary.
        /// </summary>
        internal const string IconDictionaryPath = "pack://application:,,,/BrareVan.UI.Controls;component/Styles/Icons/FlagIcons.xaml";

        /// <summary>
        /// Initializes a new instance of the <see cref="FlagIconProvider"/> class.
        /// </summary>
        public FlagIconProvider()
        {
            // A pack URI with an absolute kind resolves the dictionary from the named assembly, so
            // it loads even when used outside that assembly.
            this.Source = new Uri(IconDictionaryPath, UriKind.Absolute);
        }
    }
}
