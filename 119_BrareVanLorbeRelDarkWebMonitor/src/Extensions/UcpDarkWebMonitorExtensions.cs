/*
 * Converts the UCP subscription summary contract into the local DarkWebMonitorSummary and derives
 * values from that summary. The derived values are the meta states written to the app context,
 * whether monitoring counts as on, and the transaction-alert count. Decisions that depend on Pro
 * access take it as a flag, so callers pass IsProEnabledForUser. A separate check rejects
 * notification payloads that lack any field needed to display them.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.DarkWebMonitor.Extensions;

internal static class UcpDarkWebMonitorExtensions
{
    /// <summary>
    /// Any missing asset category in Subscriptions yields zero counts. Credit cards and national
    /// ids have no pending-verification count, and bank accounts carry Alerts instead of Breaches.
    /// Subscriptions itself is dereferenced without a null check.
    /// </summary>
    public static DarkWebMonitorSummary ToDarkWebMonitorSummary(this DarkWebMonitorSubscriptionSummaryContract contract)
    {
        return new()
        {
            UserID = contract.UserID,
            PrimaryEmail = contract.PrimaryEmail,
            TotalEmails = contract.Subscriptions.Email?.Total ?? 0,
            MonitoredEmails = contract.Subscriptions.Email?.Monitored ?? 0,
            VerificationPendingEmails = contract.Subscriptions.Email?.VerificationPending ?? 0,
            EmailBreaches = contract.Subscriptions.Email?.Breaches ?? 0,

            TotalCreditCards = contract.Subscriptions.CreditCard?.Total ?? 0,
            MonitoredCreditCards = contract.Subscriptions.CreditCard?.Monitored ?? 0,
            CreditCardBreaches = contract.Subscriptions.CreditCard?.Breaches ?? 0,
            TotalNationalIds = contract.Subscriptions.NationalId?.Total ?? 0,
            MonitoredNationalIds = contract.Subscriptions.NationalId?.Monitored ?? 0,
            NationalIdBreaches = contract.Subscriptions.NationalId?.Breaches ?? 0,

            TotalPhones = contract.Subscriptions.Phone?.Total ?? 0,
            MonitoredPhones = contract.Subscriptions.Phone?.Monitored ?? 0,
            VerificationPendingPhones = contract.Subscriptions.Phone?.VerificationPending ?? 0,
            PhoneBreaches = contract.Subscriptions.Phone?.Breaches ?? 0,
            TotalBankAccounts = contract.Subscriptions.BankAccount?.Total ?? 0,
            MonitoredBankAccounts = contract.Subscriptions.BankAccount?.Monitored ?? 0,
            VerificationPendingBankAccounts = contract.Subscriptions.BankAccount?.VerificationPending ?? 0,
            BankAccountAlerts = contract.Subscriptions.BankAccount?.Alerts ?? 0,
            TotalUnresolvedBreaches = contract.TotalUnresolvedBreaches,
            TotalUnresolved = contract.TotalUnresolved
        };
    }

    /// <summary>
    /// The basic meta covers only monitored emails and total unresolved breaches.
    /// </summary>
    public static DarkWebMonitorEnabledMetaState ToEnabledMetaState(this DarkWebMonitorSummary summary)
    {
        return new DarkWebMonitorEnabledMetaState(
            summary.MonitoredEmails,
            summary.TotalUnresolvedBreaches);
    }

    /// <summary>
    /// The Pro meta lists the monitored count and breaches for all five asset kinds, using alerts
    /// for bank accounts, in a fixed argument order.
    /// </summary>
    public static DarkWebMonitorProEnabledMetaState ToProEnabledMetaState(this DarkWebMonitorSummary summary)
    {
        return new DarkWebMonitorProEnabledMetaState(
            summary.MonitoredEmails,
            summary.EmailBreaches,
            summary.MonitoredPhones,
            summary.PhoneBreaches,
            summary.MonitoredCreditCards,
            summary.CreditCardBreaches,
            summary.MonitoredNationalIds,
            summary.NationalIdBreaches,
            summary.MonitoredBankAccounts,
            summary.BankAccountAlerts);
    }

    /// <summary>
    /// Without Pro, only emails count: 0 emails and 2 phones gives false. With Pro, any of emails,
    /// cards, ids or phones counts. Bank accounts are checked separately by
    /// IsBankAccountMonitoringOn.
    /// </summary>
    public static bool IsDarkWebMonitoringOn(this DarkWebMonitorSummary summary, bool isProEnabledForUser)
    {
        if (!isProEnabledForUser)
        {
            return summary.MonitoredEmails > 0;
        }

        return summary.MonitoredEmails > 0
               || summary.MonitoredCreditCards > 0
               || summary.MonitoredNationalIds > 0
               || summary.MonitoredPhones > 0;
    }

    public static bool IsBankAccountMonitoringOn(this DarkWebMonitorSummary summary)
    {
        return summary.MonitoredBankAccounts > 0;
    }

    /// <summary>
    /// Alerts are hidden from non-Pro users: 3 bank-account alerts give 3 with Pro and 0 without.
    /// </summary>
    public static int GetEffectiveTransactionAlertsCount(this DarkWebMonitorSummary summary, bool isProEnabledForUser)
    {
        return isProEnabledForUser ? summary.BankAccountAlerts : 0;
    }

    /// <summary>
    /// Returns true if the URL, call-to-action, body or title is missing. This includes the case
    /// where any object on the path to that field is null.
    /// </summary>
    public static bool IsInvalidUcpDarkWebMonitorPayload(this NotificationCenterPayload payload)
    {
        return payload.Message?.Data?.Event?.Attributes?.Url == null
               || payload.Message?.Data?.Event?.Attributes?.Cta == null
               || payload.Message?.UserNotification?.Body == null
               || payload.Message?.UserNotification?.Title == null;
    }
}
