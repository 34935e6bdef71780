/*
 * Appends tracking parameters to a billing alert link: a medium, a source and a campaign built
 * from the screen and the alert type. Each value is written twice, once under the utm_ names and
 * once under the short n names.
 */
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.UI.BillingInformation;

public sealed class BillingAlertUtmDecorator : IBillingAlertUtmDecorator
{
    private const string Medium = "app"; // utm_medium,nm
    private const string Source = "lorberel-windows"; // utm_source,ns
    private const string HomePrefix = "home";
    private const string SettingsPrefix = "settings";

    public string AppendUtmTags(string url, AlertType type, BillingAlertViewContext view)
    {
        // Null or empty links, and alert types with no identifier, come back unchanged with no
        // parameters added.
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        var identifier = GetIdentifier(type);

        if (identifier == null)
        {
            return url;
        }

        // utm_campaign,nc
        var campaign = $"{GetPrefix(view)}-{identifier}";

        // Utm.* for GA,
        // n* for other partners (e.g. partnerize etc).
        // This way existing dashboards will work for the new flow as well.
        return url
            .AddNonEmptyParameterToLink("utm_medium", Medium) // utm_medium,nm
            .AddNonEmptyParameterToLink("utm_source", Source) // utm_source,ns
            .AddNonEmptyParameterToLink("utm_campaign", campaign) // utm_campaign,nc
            .AddNonEmptyParameterToLink("nm", Medium)
            .AddNonEmptyParameterToLink("ns", Source)
            .AddNonEmptyParameterToLink("nc", campaign);
    }

    /// <summary>
    /// Home maps to "home" and every other view to "settings", so a PaymentMethodExpires alert
    /// shown on Home gets the campaign "home-billing_information_expired".
    /// </summary>
    private static string GetPrefix(BillingAlertViewContext view)
        => view switch
        {
            BillingAlertViewContext.Home => HomePrefix,
            _ => SettingsPrefix
        };

    /// <summary>
    /// Covers four alert types, more than the service displays; any other type returns null, which
    /// leaves the link untagged.
    /// </summary>
    private static string? GetIdentifier(AlertType type)
        => type switch
        {
            AlertType.PaymentFailed => "billing_critical_payment_error", // GetBillingAlert.PaymentFailed
            AlertType.BillingFlowCancelled => "service_expiring_soon", // GetBillingAlert.BillingFlowCancelled
            AlertType.PaymentMethodExpires => "billing_information_expired", // GetBillingAlert.PaymentMethodExpires
            AlertType.AutoRenewalInactive => "recurring_disabled", // GetBillingAlert.AutoRenewalInactive
            _ => null
        };
}
