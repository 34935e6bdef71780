using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Common;

internal static class NavigationConstants
{
    public const string BaseUri = "threatprotection";
    /// <summary>
    /// Every tab link is FullUri plus a token, e.g. "/Main/threatprotection?to=" followed by the
    /// token, so the token must be URI-safe.
    /// </summary>
    public const string FullUri = "/Main/" + BaseUri + "?to=";
    public const string TabKey = "tab";

    /// <summary>
    /// Navigates main window to Dashboard.
    /// </summary>
    public const string Dashboard = "/Main/dashboard";

    /// <summary>
    /// Navigates to the default tab.
    /// </summary>
    public static readonly string ResetDefaultTab = "&reset=";

    /// <summary>
    /// Navigates container view model to the Anti-Malware tab.
    /// </summary>
    public static readonly string AntiMalwareTab = FullUri + ConstResources.AntiMalwareUriToken;

    /// <summary>
    /// Navigates container view model to the Ad and Tracker Blocker tab.
    /// </summary>
    public static readonly string AdAndTrackerBlockerTab = FullUri + ConstResources.AdAndTrackerBlockerUriToken;

    /// <summary>
    /// Navigates container view model to the Malware Scanner tab.
    /// </summary>
    public static readonly string MalwareScanner = FullUri + ConstResources.MalwareScannerUriToken;

    /// <summary>
    /// Navigates container view model to the Vulnerability Scanner tab.
    /// </summary>
    public static readonly string VulnerabilityScanner = FullUri + ConstResources.VulnerabilityScannerUriToken;

    /// <summary>
    /// Navigates container view model to the Malware Scanner Settings tab.
    /// </summary>
    public static readonly string MalwareScannerSettings = FullUri + ConstResources.MalwareScannerSettingsUriToken;

    /// <summary>
    /// Navigates container view model to the Protection History tab.
    /// </summary>
    public static readonly string ProtectionActivity = FullUri + ConstResources.ProtectionActivityUriToken;

    /// <summary>
    /// Navigates container view model to the Protection History tab with the given tab active.
    /// </summary>
    public static readonly string ProtectionActivityAllThreats = ProtectionActivity + "&" + TabKey + "=AllThreats";
    /// <summary>
    /// The value after tab= must match a tab name the protection history view understands;
    /// AllThreats, MaliciousFiles and RecommendedActions are the ones used here.
    /// </summary>
    public static readonly string ProtectionActivityMaliciousFiles = ProtectionActivity + "&" + TabKey + "=MaliciousFiles";
    public static readonly string ProtectionActivityRecommendedActions = ProtectionActivity + "&" + TabKey + "=RecommendedActions";

    /// <summary>
    /// Navigates container view model to the Pro view.
    /// </summary>
    public static readonly string ProView = FullUri + ConstResources.ProViewUriToken;
}
