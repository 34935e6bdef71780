/*
 * Immutable record of one user's monitoring counts per asset type (emails, credit cards, national
 * IDs, phones, bank accounts), together with breach and alert totals and a digital footprint
 * report status.
 */
using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Data;

public sealed record MonitorSummary
{
    /// <summary>
    /// Sentinel whose required fields are 0 and an empty string; every count is 0 and the report
    /// status is the enum's default value.
    /// </summary>
    public static readonly MonitorSummary Empty = new()
    {
        UserID = 0,
        PrimaryEmail = string.Empty
    };

    /// <summary>
    /// UserID and PrimaryEmail are required, so every initialiser must set both. Being a record,
    /// summaries compare by value, so a summary can be checked against Empty with ==.
    /// </summary>
    public required int UserID { get; init; }
    public required string PrimaryEmail { get; init; }
    public int MonitoredEmails { get; init; }
    public int TotalEmails { get; init; }
    public int VerificationPendingEmails { get; init; }
    public int EmailBreaches { get; init; }
    public int MonitoredCreditCards { get; init; }
    public int TotalCreditCards { get; init; }
    public int CreditCardBreaches { get; init; }
    public int MonitoredNationalIds { get; init; }
    public int TotalNationalIds { get; init; }
    public int NationalIdBreaches { get; init; }
    public int MonitoredPhones { get; init; }
    public int TotalPhones { get; init; }
    public int VerificationPendingPhones { get; init; }
    public int PhoneBreaches { get; init; }
    public int MonitoredBankAccounts { get; init; }
    public int TotalBankAccounts { get; init; }
    public int VerificationPendingBankAccounts { get; init; }
    public int BankAccountAlerts { get; init; }
    public int TotalUnresolvedBreaches { get; init; }
    public int TotalUnresolved { get; init; }
    public DigitalFootprintReportStatus DigitalFootprintReportStatus { get; init; }
}
