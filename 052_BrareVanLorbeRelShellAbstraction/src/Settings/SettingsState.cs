/*
 * Internal enumeration of settings state names, including neutral variants of success, attention
 * and critical.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

internal enum SettingsState
{
    Attention,
    Caution,
    Critical,
    Info,
    InfoSecondary,
    Success,
    Inactive,
    Neutral,
    SuccessNeutral,
    AttentionNeutral,
    CriticalNeutral
}
