/*
 * Contract for applying a theme preference and reading the current one back.
 */
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.UIServices.Theming;

public interface IThemeManager
{
    void SetTheme(AppThemePreference theme);

    AppThemePreference GetThemePreference();
}
