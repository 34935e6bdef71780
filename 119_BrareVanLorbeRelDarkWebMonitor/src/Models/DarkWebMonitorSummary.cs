/*
 * An immutable snapshot of per-asset monitoring counts for one user, grouped by email, credit
 * card, national ID, phone and bank account, plus overall totals. Only UserID and PrimaryEmail are
 * required; every count defaults to 0.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

public sealed record DarkWebMonitorSummary
{
	// Identity
	public required int UserID { get; init; }

	public required string PrimaryEmail { get; init; }

	// Email scope
	public int MonitoredEmails { get; init; }

	public int TotalEmails { get; init; }

	/// <summary>
	/// Read by ToAssetCounts as the email pending count; PhoneBreaches' sibling
	/// VerificationPendingPhones plays the same role for phones.
	/// </summary>
	public int VerificationPendingEmails { get; init; }

	// Email breaches
	public int EmailBreaches { get; init; }

	// Credit card scope
	public int MonitoredCreditCards { get; init; }

	public int TotalCreditCards { get; init; }

	// Credit card breaches
	public int CreditCardBreaches { get; init; }

	// National ID scope
	public int MonitoredNationalIds { get; init; }

	public int TotalNationalIds { get; init; }

	// National ID breaches
	public int NationalIdBreaches { get; init; }

	// Phone scope
	public int MonitoredPhones { get; init; }

	public int TotalPhones { get; init; }

	public int VerificationPendingPhones { get; init; }

	// Phone breaches
	public int PhoneBreaches { get; init; }

	// Bank account scope
	public int MonitoredBankAccounts { get; init; }

	public int TotalBankAccounts { get; init; }

	public int VerificationPendingBankAccounts { get; init; }

	public int BankAccountAlerts { get; init; }

	// Totals
	public int TotalUnresolvedBreaches { get; init; }

	public int TotalUnresolved { get; init; }

	/// <summary>
	/// A shared instance with UserID 0 and all counts at 0, usable as a placeholder before real
	/// data arrives.
	/// </summary>
	public static readonly DarkWebMonitorSummary Empty = new()
	{
		UserID = 0,
		PrimaryEmail = string.Empty,
	};
}
