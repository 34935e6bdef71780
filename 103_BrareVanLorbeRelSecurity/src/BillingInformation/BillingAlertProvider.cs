/*
 * Builds one UserBillingAlert from the user's alerts. GetBillingAlert fetches the alert list, and
 * CreateUserBillingInformation picks the first billing alert and reads its action_path and project
 * metadata. GetBillingAlertUrl then builds the link from remote-config values, and ToAlertType
 * maps the alert identifier to an AlertType. Any exception along that path is logged and replaced
 * with UserBillingAlert.Default().
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.UserData.Api;
using BrareVan.LorbeRel.Security.UserData.Contracts;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.BillingInformation;

internal class BillingAlertProvider : IBillingAlertProvider
{
    /// <summary>
    /// Alerts in either group count as billing alerts, and the group match ignores case.
    /// </summary>
    private const string GroupBillingError = "billing_error";
    private const string GroupBilling = "billing";
    private const string MetadataActionPath = "action_path";
    private const string MetadataProject = "project";
    private const string ProjectDraviRelUcp = "dravirel_ucp";
    /// <summary>
    /// Trailing slashes are stripped from the action path before it is put into the URL template.
    /// </summary>
    private const char ActionPathTrailingChar = '/';

    private readonly IAlertsApiClient _alertsApiClient;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly ILogger<BillingAlertProvider> _logger;

    public BillingAlertProvider(IAlertsApiClient alertsApiClient, IRemoteConfigSettingsManager remoteConfig, ILogger<BillingAlertProvider> logger)
    {
        _alertsApiClient = alertsApiClient;
        _remoteConfig = remoteConfig;
        _logger = logger;
    }

    public async Task<UserBillingAlert> GetBillingAlert(CancellationToken token)
    {
        try
        {
            var result = await _alertsApiClient.GetUserAlerts(token).ConfigureAwait(false);
            return await CreateUserBillingInformation(result).ConfigureAwait(false);
        }
        catch (InvalidOperationException exception)
        {
            // This is reached when First() finds no action_path or project entry, and also from
            // any other InvalidOperationException.
            _logger.LogErrorReport(exception, "UserAlert is not supported");
            return UserBillingAlert.Default();
        }
        catch (ArgumentNullException exception)
        {
            // This is reached when the alert array or the chosen alert's Metadata is null, because
            // LINQ throws ArgumentNullException on a null source.
            _logger.LogErrorReport(exception, "No metadata found in UserAlert");
            return UserBillingAlert.Default();
        }
        catch (Exception error)
        {
            // The catch-all also takes OperationCanceledException, so a cancelled token yields the
            // default alert instead of propagating.
            _logger.LogErrorReport(error, "Unable to get billing alert from UserAlert");
            return UserBillingAlert.Default();
        }
    }

    private async Task<UserBillingAlert> CreateUserBillingInformation(UserAlert[] userAlerts)
    {
        // Only the first matching alert is used and later ones are ignored. With no match, the
        // default alert is returned before any metadata is read.
        var userAlert = userAlerts.FirstOrDefault(e => e.Group.EqualsIgnoringCase(GroupBillingError) || e.Group.EqualsIgnoringCase(GroupBilling));
        if (userAlert == null)
        {
            return UserBillingAlert.Default();
        }

        // Both entries are required and names match ignoring case; if a name repeats, the first
        // entry wins.
        var billingAlertdActionPath = userAlert.Metadata.First(e => e.Name.Equals(MetadataActionPath, StringComparison.InvariantCultureIgnoreCase));
        var billingAlertProjectName = userAlert.Metadata.First(e => e.Name.Equals(MetadataProject, StringComparison.InvariantCultureIgnoreCase));

        var alertUrl = await GetBillingAlertUrl(billingAlertdActionPath.Value, billingAlertProjectName.Value).ConfigureAwait(false);

        var alertType = ToAlertType(userAlert.Identifier);
        _logger.LogInformation("Billing alert received with identifier [{Identifier}] and parsed type [{AlertType}]", userAlert.Identifier, alertType);

        return new UserBillingAlert
        {
            IsValid = true,
            ActionPath = billingAlertdActionPath.Value,
            Project = billingAlertProjectName.Value,
            AlertUrl = alertUrl,
            Type = alertType
        };
    }

    /// <summary>
    /// The project check ignores case, so "DRAVIREL_UCP" also takes the templated branch.
    /// </summary>
    private async Task<string> GetBillingAlertUrl(string actionPath, string project)
    {
        // Projects other than dravirel_ucp get the fixed remote URL and ignore the action path.
        if (!project.EqualsIgnoringCase(ProjectDraviRelUcp))
        {
            return await _remoteConfig.GetBillingAlertUrl().ConfigureAwait(false);
        }

        // Example: "acct/cards//" becomes "acct/cards", which fills the {0} slot of the
        // remote-config format string.
        var actionPathWithoutTrailing = actionPath.TrimEnd(ActionPathTrailingChar);
        // A malformed template makes string.Format throw FormatException, which GetBillingAlert
        // catches and turns into the default alert.
        return string.Format(await _remoteConfig.GetCCDetailsWithReplaceValue().ConfigureAwait(false), actionPathWithoutTrailing);
    }

    /// <summary>
    /// Matching is ordinal and ignores case, so "RECURRING_DISABLED" maps to
    /// RecurringPaymentDisabled; a null or unlisted identifier maps to Generic.
    /// </summary>
    private static AlertType ToAlertType(string identifier)
    {
        if (identifier is not null)
        {
            if (identifier.Equals("billing_critical_payment_error", StringComparison.OrdinalIgnoreCase))
                return AlertType.CriticalPaymentError;

            if (identifier.Equals("service_expiring_soon", StringComparison.OrdinalIgnoreCase))
                return AlertType.ServiceExpiresSoon;

            if (identifier.Equals("billing_information_expired", StringComparison.OrdinalIgnoreCase))
                return AlertType.BillingInfoExpired;

            if (identifier.Equals("recurring_disabled", StringComparison.OrdinalIgnoreCase))
                return AlertType.RecurringPaymentDisabled;
        }
        return AlertType.Generic;
    }
}
