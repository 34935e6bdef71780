/*
 * Keeps the registered ThemeProvider and points it at another theme file, tracking the theme last
 * applied.
 */
using System;
using System.IO;

namespace RalsaFen.Controls.Theming
{
    public static class ThemesController
    {
        private static ThemeProvider? _themeProvider;

        public static Theme CurrentTheme { get; private set; }

        public static void SetThemeProvider(ThemeProvider themeProvider)
        {
            _themeProvider = themeProvider;
        }

        public static void SetTheme(Theme theme)
        {
            try
            {
                // Does nothing before a provider is registered or when the theme is unchanged;
                // CurrentTheme starts at the enum's default value, so that value is skipped at
                // first.
                if (_themeProvider == null || CurrentTheme == theme)
                {
                    return;
                }

                _themeProvider.SetSource(Path.Combine(Consts.PathToThemes, $"{theme}.{Consts.ThemeExtension}"));
                // Set only after SetSource returns; if it throws, the catch ignores the exception
                // and CurrentTheme keeps its old value.
                CurrentTheme = theme;
            }
            catch (Exception _)
            {
            }
        }
    }
}
