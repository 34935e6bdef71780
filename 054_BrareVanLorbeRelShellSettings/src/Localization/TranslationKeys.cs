/*
 * Names three keys for looking up translated settings text.
 */
namespace BrareVan.LorbeRel.Shell.Settings.Localization;

internal enum TranslationKeys
{
    SettingsText,
    SettingsMenuAltText,
    SettingsInnerItemBackButtonAltText,
}
