/*
 * Builds threat-protection navigation URIs and hands them to an INavigator. Feature URIs are
 * either NavigationConstants values, optionally followed by a reset flag or a from parameter, or
 * the UriBase route with a resource token as its to value. The dashboard route is a literal.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Extensions;

internal static class NavigationServiceExtensions
{
    /// <summary>
    /// UriBase ends with an open to= value, which the static fields below fill with a resource
    /// token.
    /// </summary>
    private const string UriBase = "/Main/threatprotection?to=";
    private const string From = "&from=";

    /// <summary>
    /// Built once, in the type initializer, from ConstResources tokens.
    /// </summary>
    private static readonly string _maliciousWebsiteBlocker = UriBase + ConstResources.MaliciousWebsiteBlockerUriToken;
    private static readonly string _scamAndFraudAlert = UriBase + ConstResources.ScamAndFraudAlertUriToken;
    private static readonly string _adBlocker = UriBase + ConstResources.AdBlockerUriToken;
    private static readonly string _trackerBlocker = UriBase + ConstResources.TrackerBlockerUriToken;
    private static readonly string _settings = UriBase + ConstResources.ThreatProtectionSettingsUriToken;

    /// <summary>
    /// Passes no parameter object, the default options and CancellationToken.None, so the
    /// navigation cannot be cancelled by the caller.
    /// </summary>
    private static Task Navigate(this INavigator navigator, string uri) =>
        navigator.Navigate(uri, null, NavigationOptions.Default, System.Threading.CancellationToken.None);

    /// <summary>
    /// Navigates to UriBase with an empty to value.
    /// </summary>
    public static Task NavigateToThreatProtectionTab(this INavigator navigator) => navigator.Navigate(UriBase);

    /// <summary>
    /// The bool interpolates as True or False, so passing true yields AntiMalwareTab, then
    /// ResetDefaultTab, then True.
    /// </summary>
    public static Task NavigateToAntiMalwareTab(this INavigator navigator, bool resetDefaultTab) =>
        navigator.Navigate($"{NavigationConstants.AntiMalwareTab}{NavigationConstants.ResetDefaultTab}{resetDefaultTab}");

    /// <summary>
    /// The from value is appended verbatim after &amp;from=.
    /// </summary>
    public static Task NavigateToAntiMalwareTab(this INavigator navigator, string from) => navigator.Navigate(NavigationConstants.AntiMalwareTab + From + from);

    public static Task NavigateToAntiMalwareTab(this INavigator navigator) => navigator.Navigate(NavigationConstants.AntiMalwareTab);

    public static Task NavigateToMalwareScanner(this INavigator navigator) => navigator.Navigate(NavigationConstants.MalwareScanner);

    public static Task NavigateToVulnerabilityScanner(this INavigator navigator) => navigator.Navigate(NavigationConstants.VulnerabilityScanner);

    public static Task NavigateToMaliciousWebsiteBlocker(this INavigator navigator) => navigator.Navigate(_maliciousWebsiteBlocker);

    public static Task NavigateToScamAndFraudAlert(this INavigator navigator) => navigator.Navigate(_scamAndFraudAlert);

    /// <summary>
    /// Uses the same True/False formatting as the anti-malware overload, applied to the ad and
    /// tracker blocker tab.
    /// </summary>
    public static Task NavigateToAdAndTrackerBlockerTab(this INavigator navigator, bool resetDefaultTab) =>
        navigator.Navigate($"{NavigationConstants.AdAndTrackerBlockerTab}{NavigationConstants.ResetDefaultTab}{resetDefaultTab}");

    public static Task NavigateToAdAndTrackerBlockerTab(this INavigator navigator, string from) => navigator.Navigate(NavigationConstants.AdAndTrackerBlockerTab + From + from);

    public static Task NavigateToAdBlocker(this INavigator navigator) => navigator.Navigate(_adBlocker);

    public static Task NavigateToTrackerBlocker(this INavigator navigator) => navigator.Navigate(_trackerBlocker);

    public static Task NavigateToProtectionActivity(this INavigator navigator) => navigator.Navigate(NavigationConstants.ProtectionActivity);

    public static Task NavigateToProtectionActivityAllThreats(this INavigator navigator) => navigator.Navigate(NavigationConstants.ProtectionActivityAllThreats);

    public static Task NavigateToProtectionActivityRecommendedActions(this INavigator navigator) => navigator.Navigate(NavigationConstants.ProtectionActivityRecommendedActions);

    public static Task NavigateToMalwareScannerSettings(this INavigator navigator) => navigator.Navigate(NavigationConstants.MalwareScannerSettings);

    /// <summary>
    /// Uses the threat protection settings token under the same UriBase.
    /// </summary>
    public static Task NavigateToSettings(this INavigator navigator) => navigator.Navigate(_settings);

    /// <summary>
    /// The dashboard route lies outside both UriBase and NavigationConstants.
    /// </summary>
    public static Task NavigateToDashboard(this INavigator navigator) => navigator.Navigate("/Main/dashboard");
}
