/*
 * Decides whether the consent popup should show its US-regulation variant.
 * ShouldShowUsRegionDialog fetches the configured country list as one string and the device's
 * country code, then reports whether that code occurs anywhere in the string, ignoring case.
 */
using System;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Analytics.ContextSetter;
using BrareVan.TelriRen.Shared.FeatureConfig;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Helpers;

internal class DisclaimerSelector : IDisclaimerSelector
{
    private readonly IDeviceLocationProvider _deviceLocationProvider;
    private readonly IFeatureConfigProvider _featureConfigProvider;

    public DisclaimerSelector(IDeviceLocationProvider deviceLocationProvider, IFeatureConfigProvider featureConfigProvider)
    {
        _deviceLocationProvider = deviceLocationProvider;
        _featureConfigProvider = featureConfigProvider;
    }

    public async Task<bool> ShouldShowUsRegionDialog()
    {
        string usCountries = await _featureConfigProvider.GetUsRegulationDataConsentCountries();
        string currentCountryCode = await GetCountryCode();
        
        // This is a substring search, not a split into entries: for example, code "us" is found in
        // "CA,US" at index 3, which gives true.
        return usCountries.IndexOf(currentCountryCode, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private async Task<string> GetCountryCode()
    {
        var geoInfo = await _deviceLocationProvider.GetDeviceLocation();
        // With no location result, the fixed code "LT" is used in its place.
        return geoInfo is null ? "LT" : geoInfo.CountryCode;
    }
}
