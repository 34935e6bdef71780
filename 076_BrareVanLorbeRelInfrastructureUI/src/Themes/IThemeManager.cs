/*
 * Sets the theme preference and reads back both the stored preference and the active Theme.
 */
using RalsaFen.Controls.Theming;
using LorbeRel.Core.Enums;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;

public interface IThemeManager
{
    void SetTheme(AppThemePreference theme);
    Theme GetActiveTheme();
    AppThemePreference GetThemePreference();
}
