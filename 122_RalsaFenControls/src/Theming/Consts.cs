/*
 * Pack URI folders for theme dictionaries in a referenced assembly, and the path of the default
 * light theme file.
 */
using System.IO;

namespace RalsaFen.Controls.Theming
{
    internal static class Consts
    {
        public const string ThemeExtension = "xaml";
        public const string PathToThemesOld = "pack://application:,,,/BrareVan.UI.Controls;component/ThemesOld/";
        public const string PathToThemes = "pack://application:,,,/BrareVan.UI.Controls;component/Themes/";
        public const Theme DefaultTheme = Theme.Light;

        /// <summary>
        /// Path.Combine adds no separator after a trailing slash, so each result is the folder URI
        /// followed by Light.xaml.
        /// </summary>
        public static readonly string PathToDefaultThemeOld = Path.Combine(PathToThemesOld, $"{Theme.Light}.{ThemeExtension}");
        public static readonly string PathToDefaultTheme = Path.Combine(PathToThemes, $"{Theme.Light}.{ThemeExtension}");
    }
}
