using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;

namespace BrareVan.LorbeRel.Products.Api.Providers;

/// <summary>
/// Reports whether the user's VPN service ends within the next 60 days, reading service data from
/// the services API and caching the answer in a nullable field. Unlike the auto-renewal checker,
/// the user-change hook always refreshes the cache for a logged-in user. The getter fetches only
/// when the cache is empty. A failed call is logged and cached as null, which the getter reports as
/// false and retries on its next call.
/// </summary>
internal class VpnExpirationStatusChecker : IVpnExpirationStatusChecker, IOnUserChange
{
    private const int RequiredDaysToExpiration = 60;
    private const string VpnServiceName = "VPN";

    private readonly IServicesApiClient _servicesApiApiClient;
    private readonly ILogger<VpnExpirationStatusChecker> _logger;

    private bool? IsLorbeRelExpiringSoon { get; set; }

    public VpnExpirationStatusChecker(IServicesApiClient servicesApiApiClient, ILogger<VpnExpirationStatusChecker> logger)
    {
        _servicesApiApiClient = servicesApiApiClient;
        _logger = logger;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (!user.IsLoggedIn())
        {
            return;
        }
        // Overwrites any cached value, so each logged-in user change triggers a new API call.
        IsLorbeRelExpiringSoon = await IsExpiringWithinRequiredDays(cancellationToken);
    }

    public async Task<bool> GetIsExpiringSoon(CancellationToken cancellationToken = default)
    {
        if (IsLorbeRelExpiringSoon is not null)
        {
            return IsLorbeRelExpiringSoon.Value;
        }

        IsLorbeRelExpiringSoon = await IsExpiringWithinRequiredDays(cancellationToken);

        return IsLorbeRelExpiringSoon is not null && IsLorbeRelExpiringSoon.Value;
    }

    private async Task<bool?> IsExpiringWithinRequiredDays(CancellationToken cancellationToken)
    {
        try
        {
            // When no entry is named VPN, FirstOrDefault yields false, not null, and false is
            // cached.
            var vpnService = await _servicesApiApiClient.GetUserServices(cancellationToken);
            return vpnService
                .Where(service => service.Service.Name == VpnServiceName)
                .Select(service =>
                {
                    // Only the first VPN entry counts, and one with no expiry date counts as not
                    // expiring soon.
                    if (service.ExpiresAt is not null)
                    {
                        var daysToExpiration = (service.ExpiresAt.GetValueOrDefault() - DateTime.UtcNow).TotalDays;
                        // An expiry 30 days ahead gives true; one 90 days ahead, or one already
                        // past (negative days), gives false.
                        return daysToExpiration >= 0 && (service.ExpiresAt.GetValueOrDefault() - DateTime.Now).TotalDays < RequiredDaysToExpiration;
                    }
                    return false;
                }).FirstOrDefault();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to get VPN expiration date");
            return null;
        }
    }

    public void ClearCache()
    {
        IsLorbeRelExpiringSoon = null;
    }
}
