using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using LorbeRel.Core.Enums;
using Microsoft.Win32;
using RalsaFen.Controls.Theming;

namespace LorbeRel.Application.UIServices.Theming;

/// <summary>
/// Keeps the user's theme preference in the user settings store; the active theme is the chosen one,
/// or for System the Windows app theme (a missing value means light). Setting it announces the
/// theme now in use.
/// </summary>
public class ThemeManager(ISettings settings, IEventFacade eventFacade)
    : BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes.IThemeManager, IThemeManager
{
    private const string Key = nameof(AppThemePreference);
    private const string PersonalizeKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

    public void SetTheme(AppThemePreference theme)
    {
        settings.Write(Key, theme).GetAwaiter().GetResult();
        eventFacade.Publish(new ThemeChangedMessage(GetActiveTheme())).GetAwaiter().GetResult();
    }

    public AppThemePreference GetThemePreference() => settings.Get<AppThemePreference>(Key).GetAwaiter().GetResult();

    public Theme GetActiveTheme() => GetThemePreference() switch
    {
        AppThemePreference.Light => Theme.Light,
        AppThemePreference.Dark => Theme.Dark,
        _ => SystemUsesLightTheme() ? Theme.Light : Theme.Dark
    };

    private static bool SystemUsesLightTheme() =>
        !OperatingSystem.IsWindows() || Registry.GetValue(PersonalizeKey, "AppsUseLightTheme", null) is not int value || value != 0;
}
