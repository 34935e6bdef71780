/*
 * Shortcuts that set a settings icon's state: null clears it, Caution marks it.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

public static class SettingsIconExtensions
{
    public static void Clear(this ISettingsIcon settingsIcon) => settingsIcon.SetState(null);

    public static void Caution(this ISettingsIcon settingsIcon) => settingsIcon.SetState(SettingsState.Caution);
}
