
namespace BrareVan.LorbeRel.Security.UI.Common;

/// <summary>
/// Analytics event labels for privacy screens and consent choices; renaming a value changes what
/// analytics records.
/// </summary>
static class AnalyticsConsts
{
    public static readonly string PrivacyOverview = "privacy_overview";
    public static readonly string PrivacySettings = "privacy_settings";
    public static readonly string Map = "map";
    public static readonly string SettingsWindow = "settings_window";
    public static readonly string Accept = "accept";
    public static readonly string Reject = "reject";
    public static readonly string Customize = "customize";
    public static readonly string Back = "back";
    public static readonly string Analytics = "analytics";
    public static readonly string Advertising = "advertising";
    /// <summary>
    /// Choice values sent as text, not booleans.
    /// </summary>
    public static readonly string True = "true";
    public static readonly string False = "false";
    public static readonly string Confirm = "confirm";

}

/// <summary>
/// Item names of the privacy and terms screens, as the container reports them.
/// </summary>
static class uiitems
{
    public const string privacy_and_terms = "privacy_and_terms";
    public const string privacy_preferences = "privacy_preferences";
    public const string back = "back";
}

/// <summary>
/// Views the privacy and terms screens are shown from.
/// </summary>
static class view_uiitems
{
    public const string settings = "settings";
}
