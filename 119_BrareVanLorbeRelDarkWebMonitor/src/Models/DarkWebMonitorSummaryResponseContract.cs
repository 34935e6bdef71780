/*
 * Describes the JSON shape of a subscription summary: a subscriptions object holding one optional
 * section per asset type, each keyed in snake_case. Deserialization with System.Text.Json fills a
 * section only when its key is present, so absent sections stay null and absent counts stay 0.
 * Email and phone report total, monitored, verification_pending and breaches; credit card and
 * national ID omit verification_pending; bank account reports alerts in place of breaches. These
 * fields line up with the scope and breach properties of DarkWebMonitorSummary.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

internal class DarkWebSubscriptionSummarySubscriptionsBankAccountContract
{
	[JsonPropertyName("total")]
	public int Total { get; set; }

	[JsonPropertyName("monitored")]
	public int Monitored { get; set; }

	[JsonPropertyName("alerts")]
	public int Alerts { get; set; }

	[JsonPropertyName("verification_pending")]
	public int VerificationPending { get; set; }
}

/// <summary>
/// Each asset section is nullable, so readers must check for null before reading counts.
/// </summary>
internal class DarkWebSubscriptionSummarySubscriptionsContract
{
	[JsonPropertyName("email")]
	public DarkWebSubscriptionSummarySubscriptionsEmailContract? Email { get; set; }

	[JsonPropertyName("credit_card")]
	public DarkWebSubscriptionSummarySubscriptionsCreditCardContract? CreditCard { get; set; }

	[JsonPropertyName("national_id")]
	public DarkWebSubscriptionSummarySubscriptionsNationalIdContract? NationalId { get; set; }

	[JsonPropertyName("phone")]
	public DarkWebSubscriptionSummarySubscriptionsPhoneContract? Phone { get; set; }

	[JsonPropertyName("bank_account")]
	public DarkWebSubscriptionSummarySubscriptionsBankAccountContract? BankAccount { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsCreditCardContract
{
	[JsonPropertyName("total")]
	public int Total { get; set; }

	[JsonPropertyName("monitored")]
	public int Monitored { get; set; }

	[JsonPropertyName("breaches")]
	public int Breaches { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsEmailContract
{
	[JsonPropertyName("total")]
	public int Total { get; set; }

	[JsonPropertyName("monitored")]
	public int Monitored { get; set; }

	[JsonPropertyName("verification_pending")]
	public int VerificationPending { get; set; }

	[JsonPropertyName("breaches")]
	public int Breaches { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsNationalIdContract
{
	[JsonPropertyName("total")]
	public int Total { get; set; }

	[JsonPropertyName("monitored")]
	public int Monitored { get; set; }

	[JsonPropertyName("breaches")]
	public int Breaches { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsPhoneContract
{
	[JsonPropertyName("total")]
	public int Total { get; set; }

	[JsonPropertyName("monitored")]
	public int Monitored { get; set; }

	[JsonPropertyName("verification_pending")]
	public int VerificationPending { get; set; }

	[JsonPropertyName("breaches")]
	public int Breaches { get; set; }
}
