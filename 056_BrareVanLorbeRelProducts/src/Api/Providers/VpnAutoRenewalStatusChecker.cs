/*
 * Reports whether the signed-in user's subscription renews automatically, using the alerts API and
 * caching the answer in a nullable field. The user-change hook and the getter both fill the cache,
 * and ClearCache resets it so the next call asks the API again. A failed call is logged and stored
 * as null rather than as an answer, so a later call retries.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;

namespace BrareVan.LorbeRel.Products.Api.Providers;

internal class VpnAutoRenewalStatusChecker : IVpnAutoRenewalStatusChecker, IOnUserChange
{
    private const string RecurringDisabledIdentifier = "recurring_disabled";
    private const string BillingsGroup = "billing";

    private readonly IAlertsApiClient _alertsApiClient;
    private readonly ILogger<VpnAutoRenewalStatusChecker> _logger;

    private bool? IsAutoRenewalEnabled { get; set; }

    public VpnAutoRenewalStatusChecker(IAlertsApiClient alertsApiClient, ILogger<VpnAutoRenewalStatusChecker> logger)
    {
        _alertsApiClient = alertsApiClient;
        _logger = logger;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        if (!user.IsLoggedIn())
        {
            return;
        }

        // The hook fetches only when nothing is cached yet; a cached value survives later user
        // changes until ClearCache runs.
        IsAutoRenewalEnabled ??= await GetIsRecurringStatusFromApi(cancellationToken);
    }

    public async Task<bool> GetIsAutoRenewalEnabled(CancellationToken cancellationToken = default)
    {
        if (IsAutoRenewalEnabled is not null)
        {
            return IsAutoRenewalEnabled.Value;
        }

        IsAutoRenewalEnabled = await GetIsRecurringStatusFromApi(cancellationToken);

        // A null result from a failed API call is reported as false.
        return IsAutoRenewalEnabled is not null && IsAutoRenewalEnabled.Value;
    }

    private async Task<bool?> GetIsRecurringStatusFromApi(CancellationToken cancellationToken)
    {
        try
        {
            var alert = await _alertsApiClient.GetUserAlerts(cancellationToken);

            // Only the first billing alert counts. With no billing alerts the identifier is null,
            // which differs from the disabled marker, so the result is true.
            return (alert.Where(alert => alert.Group == BillingsGroup).Select(alert => alert.Identifier).FirstOrDefault() != RecurringDisabledIdentifier);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Failed to get auto renewal status");
            return null;
        }
    }

    public void ClearCache()
    {
        IsAutoRenewalEnabled = null;
    }
}
