/*
 * Exposes typed application settings by looking each one up by key in an IFeatureConfig. The
 * settings are minimum browser major versions for two extensions, a localization switch, a list of
 * consent countries, legal page URLs and a consent-popup switch. Every getter except the two bool
 * ones passes a hard-coded default along with its key. The bool getters pass none, so their
 * default is false. The keys are plain strings that must match the names used in the fetched
 * configuration.
 */
using FeatureConfig.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Shared.FeatureConfig;

public class FeatureConfigProvider : IFeatureConfigProvider
{
    /// <summary>
    /// Fallback minimum major versions: Chrome and Edge share 116 for both extensions, while
    /// Firefox uses 113 and 109.
    /// </summary>
    private const int MinChromeMajorVersionForLorbeRelExt = 116;
    private const int MinEdgeMajorVersionForLorbeRelExt = 116;
    private const int MinFirefoxMajorVersionForLorbeRelExt = 113;
    private const int MinChromeMajorVersionForRalreRaExt = 116;
    private const int MinEdgeMajorVersionForRalreRaExt = 116;
    private const int MinFirefoxMajorVersionForRalreRaExt = 109;
    /// <summary>
    /// One comma-separated string, returned as-is; any splitting into codes is left to callers.
    /// </summary>
    private const string DefaultUsRegulationCountries = "US,CA,JP,AU";
    private const string DefaultPrivacyPolicyUrl = "https://account.example/legal/privacy-policy/?utm_medium=app&utm_source=app-windows&nm=app&ns=app-windows";
    private const string DefaultSmartBearPrivacyPolicyUrl = "https://smartbear.com/privacy/";
    private const string DefaultTermsOfServiceUrl = "https://account.example/legal/terms-of-service/?utm_medium=app&utm_source=app-windows&nm=app&ns=app-windows";

    private readonly IFeatureConfig _featureConfig;

    public FeatureConfigProvider(IFeatureConfig featureConfig)
    {
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Each getter's key string is written separately from its method name, so renaming a method
    /// does not change the key it reads.
    /// </summary>
    public Task<int> GetMinChromeVersionLorbeRelExt(CancellationToken ct = default) =>
        GetValue<int>("MinChromeVersionLorbeRelExt", ct, MinChromeMajorVersionForLorbeRelExt);

    public Task<int> GetMinFirefoxVersionLorbeRelExt(CancellationToken ct = default) =>
        GetValue<int>("MinFirefoxVersionLorbeRelExt", ct, MinFirefoxMajorVersionForLorbeRelExt);

    public Task<int> GetMinEdgeVersionLorbeRelExt(CancellationToken ct = default) =>
        GetValue<int>("MinEdgeVersionLorbeRelExt", ct, MinEdgeMajorVersionForLorbeRelExt);

    public Task<int> GetMinChromeVersionRalreRaExt(CancellationToken ct = default) =>
        GetValue<int>("MinChromeVersionRalreRaExt", ct, MinChromeMajorVersionForRalreRaExt);

    public Task<int> GetMinFirefoxVersionRalreRaExt(CancellationToken ct = default) =>
        GetValue<int>("MinFirefoxVersionRalreRaExt", ct, MinFirefoxMajorVersionForRalreRaExt);

    public Task<int> GetMinEdgeVersionRalreRaExt(CancellationToken ct = default) =>
        GetValue<int>("MinEdgeVersionRalreRaExt", ct, MinEdgeMajorVersionForRalreRaExt);

    /// <summary>
    /// No default is passed here, so the fallback handed to IFeatureConfig is default(bool), which
    /// is false.
    /// </summary>
    public Task<bool> GetIsLocalizationEnabled(CancellationToken ct = default) =>
        GetValue<bool>("IsLocalizationEnabled", ct);

    public Task<string> GetUsRegulationDataConsentCountries(CancellationToken ct = default) =>
        GetValue<string>("UsRegulationDataConsentCountries", ct, DefaultUsRegulationCountries);

    public Task<string> GetPrivacyPolicyUrl(CancellationToken ct = default) =>
        GetValue<string>("PrivacyPolicyUrl", ct, DefaultPrivacyPolicyUrl);

    public Task<string> GetSmartBearPrivacyPolicyUrl(CancellationToken ct = default) =>
        GetValue<string>("SmartBearPrivacyPolicyUrl", ct, DefaultSmartBearPrivacyPolicyUrl);

    public Task<string> GetTermsOfServiceUrl(CancellationToken ct = default) =>
        GetValue<string>("TermsOfServiceUrl", ct, DefaultTermsOfServiceUrl);

    public Task<bool> GetDataConsentPopupEnabled(CancellationToken ct = default) =>
        GetValue<bool>("DataConsentPopupEnabled", ct);

    /// <summary>
    /// Every getter goes through this method. The optional defaultValue lets the bool settings omit
    /// a fallback, and the featureValue argument carries the setting's key.
    /// </summary>
    private Task<T> GetValue<T>(string featureValue, CancellationToken ct, T defaultValue = default)
    {
        return _featureConfig.GetValue<T>(featureValue, ct, defaultValue);
    }
}
