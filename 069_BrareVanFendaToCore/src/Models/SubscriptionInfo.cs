/*
 * Holds a user's subscription and latest-payment details as plain settable properties. Each
 * property has a Description attribute that names the API field it comes from. No logic here fills
 * or checks these values, so callers must apply the selection and formatting rules the
 * descriptions state. String properties start empty, except ActivationDate and ServiceExpiresAt,
 * which stay null until they are set. Numeric properties start at 0 and bool properties at false,
 * and these defaults can't be told apart from a real zero or false.
 */
using System.ComponentModel;

namespace BrareVan.FendaTo.Core.Models;

public class SubscriptionInfo
{
    /// <summary>
    /// DateTimeExtension.ToVeryShortDateString gives this year-month form, so a payment timestamp
    /// on 15 March 2022 becomes "2022-03".
    /// </summary>
    [Description("Corresponds to the \"payment.created_at\" field obtained by the \" < ...>/ users / payments\" API request for the latest payment." +
                "Time information must be stripped from the timestamp." +
                "Example: \"2022-01\"")]
    public string ActivationDate { get; set; }

    /// <summary>
    /// The example is written as text, but the property is an int, so the plan id has to be parsed
    /// to a whole number such as 898.
    /// </summary>
    [Description("Corresponds to the \"plans.id\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"898\"")]
    public int PlanId { get; set; }

    [Description("Corresponds to the \"plans.type\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"web\"")]
    public string PlanType { get; set; } = string.Empty;

    [Description("Corresponds to the \"payment.subscription.frequency_interval\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"1\"")]
    public int FrequencyInterval { get; set; }

    [Description("Corresponds to the \"payment.subscription.frequency_unit\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"year\"")]
    public string FrequencyUnit { get; set; } = string.Empty;

    [Description("Corresponds to the \"payment.status\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"done\"")]
    public string PaymentStatus { get; set; } = string.Empty;

    /// <summary>
    /// A float keeps about seven significant digits, so an amount such as 19.99 is held as the
    /// nearest binary value and is not exact.
    /// </summary>
    [Description("Corresponds to the \"payment.amount\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only " +
                 "\"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. " +
                 "Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public float PaymentAmount { get; set; }

    [Description("Corresponds to the \"payment.currency\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only " +
                 "\"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. " +
                 "Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public string PaymentCurrency { get; set; } = string.Empty;

    [Description("Corresponds to the \"payment.subscription.merchant_id\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only " +
                 "\"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. " +
                 "Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public int MerchantId { get; set; }

    [Description("Corresponds to the \"payment.provider\" field obtained by the \"<...>/users/payments\" API request for the latest payment. Example: \"paypal\"")]
    public string PaymentProvider { get; set; } = string.Empty;

    [Description("Corresponds to the \"status\" field obtained by the \"<...>/users/orders\" API request for the latest payment. Example: \"True\"")]
    public bool IsActive { get; set; }

    /// <summary>
    /// Under this rule, a history of [done] gives True, a history of [done, refunded] gives False,
    /// and a single [expired] payment gives False.
    /// </summary>
    [Description("Should be set to \"True\" if the user has exactly one payment in the payments history with the status " +
                 "done, refunded, partially_refunded, or trial. If the user has more than one payment, this field should be set as " +
                 "\"False\". If the user has only one payment, but the status is not done, refunded, partially_refunded, or trial, this field should be set as \"False\".")]
    public bool IsNewCustomer { get; set; }

    /// <summary>
    /// The same status filter applies here as for PaymentAmount, PaymentCurrency and MerchantId, so
    /// all four should come from the same payment record.
    /// </summary>
    [Description("Corresponds to the \"payment.subscription.status\" field obtained by the \"<...>/users/payments\" API request for the latest payment that has only " +
                 "\"done\" , \"error\", \"chargeback\" , \"refunded\", \"partially_refunded\" or \"trial\" status. " +
                 "Any other statuses like \"waiting_for_confirmation\", \"expired\" and etc. should be skipped.")]
    public string SubscriptionStatus { get; set; } = string.Empty;

    /// <summary>
    /// This should follow the same year-month form as ActivationDate, for example an expiry of 30
    /// June 2023 becomes "2023-06".
    /// </summary>
    [Description("Corresponds to the \"services.expires_at\" field obtained by the \"<...>/users/services\" API request for the \"VPN\" service. " +
                 "Time information must be stripped from the date. " +
                 "Example: \"2022-01\"")]
    public string ServiceExpiresAt { get; set; }
}
