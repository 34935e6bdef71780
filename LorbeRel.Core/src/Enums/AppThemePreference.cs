namespace LorbeRel.Core.Enums;

/// <summary>
/// The theme the user chose; System follows the Windows app theme.
/// </summary>
public enum AppThemePreference
{
    System,
    Light,
    Dark
}
