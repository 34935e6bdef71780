/*
 * Decides whether Meldetra applies to the user's country by checking the current location's
 * country code against country lists in the product settings. IOptionsMonitor.CurrentValue is read
 * on each call, so changes to the settings take effect on the next check.
 */
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Models;
using LorbeRel.Infrastructure.IP;

namespace BrareVan.LorbeRel.Products.Api.Providers;

internal class MeldetraLocationChecker : IMeldetraLocationChecker
{
    private readonly ILocationProvider _locationProvider;
    private readonly IOptionsMonitor<ProductSettings> _remoteSettings;

    public MeldetraLocationChecker(
        ILocationProvider locationProvider,
        IOptionsMonitor<ProductSettings> remoteSettings)
    {
        _locationProvider = locationProvider;
        _remoteSettings = remoteSettings;
    }

    public bool IsAvailableInUserCountry()
    {
        var userCountryCode = _locationProvider.CurrentLocation.CountryCode;
        // A direct match in the Meldetra list is enough; for example, a code "DE" listed there
        // returns true without looking at the EU list.
        if (_remoteSettings.CurrentValue.MeldetraCountries.Contains(_locationProvider.CurrentLocation.CountryCode))
        {
            return true;
        }

        var euCountries = _remoteSettings.CurrentValue.EuCountries;
        // Otherwise the country counts only when the Meldetra list holds the literal entry "EU"
        // and the EU list contains the user's code.
        return IsEuIncluded() && euCountries.Contains(userCountryCode);
    }

    private bool IsEuIncluded()
    {
        var meldetraRemote = _remoteSettings.CurrentValue.MeldetraCountries;
        return meldetraRemote.Contains("EU");
    }
}
