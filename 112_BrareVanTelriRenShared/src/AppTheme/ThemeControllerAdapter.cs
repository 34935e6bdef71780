/*
 * Puts the static ThemesController.SetTheme call behind an injectable interface, which
 * ThemeManager uses.
 */
using RalsaFen.Controls.Theming;

namespace BrareVan.TelriRen.Shared.AppTheme
{
    public class ThemeControllerAdapter : IThemeControllerAdapter
    {
        public void SetTheme(Theme theme)
        {
            ThemesController.SetTheme(theme);
        }
    }
}
