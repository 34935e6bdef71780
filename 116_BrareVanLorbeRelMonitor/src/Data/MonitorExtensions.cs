/*
 * Flattens the subscription summary contract into MonitorSummary, derives analytics meta states
 * and counts from it, and classifies notification center payloads for monitor alerts and digital
 * footprint reports. The count helpers gate each value on whether dark web or bank account
 * monitoring is on and whether the user has pro access, and they return zero when a gate is
 * closed. The payload helpers map event types and utm campaign strings to fixed analytics names.
 * Anything they do not recognise falls back to a generic name.
 */
using System;
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.Monitor.Data;

internal static class MonitorExtensions
{
    /// <summary>
    /// Any asset group in the contract may be null, and its counts then default to 0. For example,
    /// a summary without a Phone group reports zero phones, zero pending phones and zero phone
    /// breaches.
    /// </summary>
    public static MonitorSummary ToMonitorSummary(this MonitorSubscriptionSummaryContract contract)
    {
        var subscriptions = contract.Subscriptions;
        return new MonitorSummary
        {
            UserID = contract.UserID,
            PrimaryEmail = contract.PrimaryEmail,
            TotalEmails = subscriptions.Email?.Total ?? 0,
            MonitoredEmails = subscriptions.Email?.Monitored ?? 0,
            VerificationPendingEmails = subscriptions.Email?.VerificationPending ?? 0,
            EmailBreaches = subscriptions.Email?.Breaches ?? 0,
            TotalCreditCards = subscriptions.CreditCard?.Total ?? 0,
            MonitoredCreditCards = subscriptions.CreditCard?.Monitored ?? 0,
            CreditCardBreaches = subscriptions.CreditCard?.Breaches ?? 0,
            TotalNationalIds = subscriptions.NationalId?.Total ?? 0,
            MonitoredNationalIds = subscriptions.NationalId?.Monitored ?? 0,
            NationalIdBreaches = subscriptions.NationalId?.Breaches ?? 0,
            TotalPhones = subscriptions.Phone?.Total ?? 0,
            MonitoredPhones = subscriptions.Phone?.Monitored ?? 0,
            VerificationPendingPhones = subscriptions.Phone?.VerificationPending ?? 0,
            PhoneBreaches = subscriptions.Phone?.Breaches ?? 0,
            TotalBankAccounts = subscriptions.BankAccount?.Total ?? 0,
            MonitoredBankAccounts = subscriptions.BankAccount?.Monitored ?? 0,
            VerificationPendingBankAccounts = subscriptions.BankAccount?.VerificationPending ?? 0,
            BankAccountAlerts = subscriptions.BankAccount?.Alerts ?? 0,
            TotalUnresolvedBreaches = contract.TotalUnresolvedBreaches,
            TotalUnresolved = contract.TotalUnresolved,
            DigitalFootprintReportStatus = ToDigitalFootprintReportStatus(contract.DigitalFootprint.Report),
        };
    }

    /// <summary>
    /// Basic meta reports only monitored emails, with TotalUnresolvedBreaches as the leak count.
    /// </summary>
    public static DarkWebMonitorEnabledMetaState ToEnabledMetaState(this MonitorSummary summary) => new(
        MonitoredEmails: summary.MonitoredEmails,
        Leaks: summary.TotalUnresolvedBreaches);

    /// <summary>
    /// Pro meta pairs each asset type's monitored count with its breach or alert count, bank
    /// accounts using Alerts rather than breaches.
    /// </summary>
    public static DarkWebMonitorProEnabledMetaState ToProEnabledMetaState(this MonitorSummary summary) => new(
        MonitoredEmails: summary.MonitoredEmails,
        EmailAlerts: summary.EmailBreaches,
        MonitoredPhones: summary.MonitoredPhones,
        PhoneAlerts: summary.PhoneBreaches,
        MonitoredCards: summary.MonitoredCreditCards,
        CardAlerts: summary.CreditCardBreaches,
        MonitoredNationalIds: summary.MonitoredNationalIds,
        NationalIdAlerts: summary.NationalIdBreaches,
        MonitoredBankAccounts: summary.MonitoredBankAccounts,
        BankAccountAlerts: summary.BankAccountAlerts);

    /// <summary>
    /// Returns TotalUnresolvedBreaches only when dark web monitoring is on for the given pro
    /// status; otherwise 0.
    /// </summary>
    public static int GetEffectiveUnresolvedLeaksCount(this MonitorSummary summary, bool isProEnabledForUser)
    {
        if (!summary.IsDarkWebMonitoringOn(isProEnabledForUser))
        {
            return 0;
        }

        return summary.TotalUnresolvedBreaches;
    }

    /// <summary>
    /// Transaction alerts need both pro access and bank account monitoring; if either is missing
    /// the result is 0.
    /// </summary>
    public static int GetEffectiveTransactionAlertsCount(this MonitorSummary summary, bool isProEnabledForUser)
    {
        if (!isProEnabledForUser || !summary.IsBankAccountMonitoringOn())
        {
            return 0;
        }

        return summary.BankAccountAlerts;
    }

    /// <summary>
    /// Sums the dark web and bank account pending verifications. For example, a pro user with both
    /// monitorings on, 2 pending emails, 1 pending phone and 3 pending bank accounts gives 2 + 1 +
    /// 3 = 6. A non-pro user with the same data gets only the 2 emails.
    /// </summary>
    public static int GetEffectivePendingAssetsCount(this MonitorSummary summary, bool isProEnabledForUser) =>
        summary.GetDarkWebPendingAssetsCount(isProEnabledForUser) + summary.GetBankAccountPendingAssetsCount(isProEnabledForUser);

    private static int GetDarkWebPendingAssetsCount(this MonitorSummary summary, bool isProEnabledForUser)
    {
        if (!summary.IsDarkWebMonitoringOn(isProEnabledForUser))
        {
            return 0;
        }

        // Pending phones count only for pro users.
        return isProEnabledForUser
            ? summary.VerificationPendingEmails + summary.VerificationPendingPhones
            : summary.VerificationPendingEmails;
    }

    private static int GetBankAccountPendingAssetsCount(this MonitorSummary summary, bool isProEnabledForUser)
    {
        if (!isProEnabledForUser || !summary.IsBankAccountMonitoringOn())
        {
            return 0;
        }

        return summary.VerificationPendingBankAccounts;
    }

    /// <summary>
    /// Invalid when the event attributes lack Url or Cta, or the user notification lacks Body or
    /// Title. A null anywhere along the Message chain also makes the payload invalid.
    /// </summary>
    public static bool IsInvalidMonitorAlertPayload(this NotificationCenterPayload payload) =>
        payload.Message?.Data?.Event?.Attributes is not { Url: not null, Cta: not null }
        || payload.Message?.UserNotification is not { Body: not null, Title: not null };

    /// <summary>
    /// Stricter on Url than the alert check: an empty or whitespace Url is invalid as well as a
    /// null one.
    /// </summary>
    public static bool IsInvalidDigitalFootprintPayload(this NotificationCenterPayload payload) =>
        payload.Message?.Data?.Event?.Attributes is not { Cta: not null } attributes
        || string.IsNullOrWhiteSpace(attributes.Url)
        || payload.Message?.UserNotification is not { Title: not null, Body: not null };

    public static bool IsMonitorAlert(this NotificationCenterPayload payload)
    {
        // Only breach-affected-asset and bank-account-alert events count as alerts; a payload with
        // no event type does not.
        var eventType = payload.Message?.Data?.Event?.Type;
        return eventType is InAppNotificationEventType.MonitorBreachAffectedAsset
            or InAppNotificationEventType.MonitorBankAccountAlert;
    }

    /// <summary>
    /// Report-available events take their name from the utm campaign through the push mapping. Any
    /// other or missing event type falls back to dwm_alert.
    /// </summary>
    public static string ToAlertAnalyticsValue(this NotificationCenterPayload payload, string? utmCampaign = null) =>
        payload.Message?.Data?.Event?.Type switch
        {
            InAppNotificationEventType.MonitorBankAccountAlert => "transaction_alert",
            InAppNotificationEventType.DwmReportAvailable => ParseDigitalFootprintPushItemValue(utmCampaign),
            _ => "dwm_alert",
        };

    /// <summary>
    /// The payload is not read here; utmCampaign alone picks the name, and a null or unknown
    /// campaign gives monitor_osint_click.
    /// </summary>
    public static string? ToDigitalFootprintAnalyticsClickName(this NotificationCenterPayload payload, string? utmCampaign) => utmCampaign switch
    {
        DigitalFootprintApiStatus_generated => "view_report",
        DigitalFootprintApiStatus_outdated => "check",
        DigitalFootprintApiStatus_failed => "check_again",
        _ => "monitor_osint_click",
    };

    /// <summary>
    /// In-app counterpart of the push mapping below, keyed on the same three campaign constants.
    /// </summary>
    public static string? ParseDigitalFootprintInAppItemValue(this NotificationCenterPayload payload, string? utmCampaign) => utmCampaign switch
    {
        DigitalFootprintApiStatus_generated => "monitor_osint_report_ready_inapp",
        DigitalFootprintApiStatus_outdated => "monitor_osint_report_available_inapp",
        DigitalFootprintApiStatus_failed => "monitor_osint_report_failed_inapp",
        _ => "monitor_osint_alert_inapp",
    };

    private static string ParseDigitalFootprintPushItemValue(string? utmCampaign) => utmCampaign switch
    {
        DigitalFootprintApiStatus_generated => "monitor_osint_report_ready_push",
        DigitalFootprintApiStatus_outdated => "monitor_osint_report_available_push",
        DigitalFootprintApiStatus_failed => "monitor_osint_report_failed_push",
        _ => "monitor_osint_alert_push",
    };

    /// <summary>
    /// Campaign values matched by the switches above; matching is exact and case-sensitive.
    /// </summary>
    private const string DigitalFootprintApiStatus_generated = "monitor-report_generated";
    private const string DigitalFootprintApiStatus_outdated = "monitor-report_outdated";
    private const string DigitalFootprintApiStatus_failed = "monitor-report_failed";

    /// <summary>
    /// A null, empty or unparseable status maps to Eligible. Parsing ignores case, so any casing of
    /// an enum member name matches.
    /// </summary>
    private static DigitalFootprintReportStatus ToDigitalFootprintReportStatus(this string? status)
    {
        if (string.IsNullOrEmpty(status))
        {
            return DigitalFootprintReportStatus.Eligible;
        }

        return Enum.TryParse<DigitalFootprintReportStatus>(status, true, out var report) ? report : DigitalFootprintReportStatus.Eligible;
    }
}
