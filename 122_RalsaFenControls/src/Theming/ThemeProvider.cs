/*
 * Resource dictionary that loads a theme file. On each source change it re-adds the icon and flag
 * provider dictionaries to the application's resources and raises ThemeChanged. Creating one loads
 * the default theme and registers the instance with ThemesController, which later calls SetSource
 * to switch themes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using RalsaFen.Controls.Controls.Icons.Providers;

namespace RalsaFen.Controls.Theming
{
    public sealed class ThemeProvider : ResourceDictionary
    {
        internal static event EventHandler? ThemeChanged;

        public ThemeProvider() : this(Consts.PathToDefaultTheme)
        {
        }

        private ThemeProvider(string path)
        {
            SetSource(path);
            ThemesController.SetThemeProvider(this);
        }

        internal void SetSource(string path)
        {
            var iconProvider = Application.Current?.Resources.MergedDictionaries
                .FirstOrDefault(x => x is IconProvider);

            var flagIconProvider = Application.Current?.Resources.MergedDictionaries
                .FirstOrDefault(x => x is FlagIconProvider);

            // The existing icon and flag icon providers are removed before the new theme loads,
            // and fresh ones are appended after it; with no Application, none of this happens.
            Application.Current?.Resources.MergedDictionaries.Remove(iconProvider);
            Application.Current?.Resources.MergedDictionaries.Remove(flagIconProvider);


            Source = new Uri(path, UriKind.Absolute);
            Application.Current?.Resources.MergedDictionaries.Add(new IconProvider());
            Application.Current?.Resources.MergedDictionaries.Add(new FlagIconProvider());
            Application.Current?.Resources.MergedDictionaries.Add(new FlagProvider());
            // Raised after the providers are re-added, so handlers run with the new resources in
            // place.
            ThemeChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
