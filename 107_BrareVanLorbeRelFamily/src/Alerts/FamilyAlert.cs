/*
 * Builds a family alert from a notification-center payload, but only when the payload has an event
 * type with known title and body text keys, a member name and a message id. TryRead walks the
 * nested payload with null-conditional reads and uses FindTextKeys as a filter, so the same switch
 * decides both which event types are accepted and which text keys they get later. ParseTime turns
 * the event time string into a UTC timestamp using TimeFormat, or null. A missing device name,
 * event time, default title, default body or link still yields an alert, with those members left
 * null.
 */
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace BrareVan.LorbeRel.Family.Alerts;

/// <summary>
/// DefaultTitle and DefaultBody hold the payload's own user-notification text, kept next to the
/// event type that FindTextKeys maps to translation keys.
/// </summary>
internal sealed record FamilyAlert(
    string MessageId,
    InAppNotificationEventType Type,
    string MemberName,
    string? DeviceName,
    DateTimeOffset? OccurredAt,
    string? DefaultTitle,
    string? DefaultBody,
    string? Link)
{
    /// <summary>
    /// Must match the event time exactly. A value with a "T" separator, fractional seconds or an
    /// offset suffix fails, and OccurredAt becomes null rather than throwing.
    /// </summary>
    public const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

    /// <summary>
    /// Returns false with a null alert when any required part is missing. NotNullWhen(true) lets
    /// callers use the alert without a null check once the method returns true.
    /// </summary>
    public static bool TryRead(NotificationCenterPayload payload, [NotNullWhen(true)] out FamilyAlert? alert)
    {
        var message = payload.Message;
        var eventType = message?.Data?.Event?.Type;

        var attributes = message?.Data?.Event?.Attributes;
        var memberName = attributes?.MemberName;
        var messageId = message?.Data?.Metadata?.MessageId;

        // Rejecting types that FindTextKeys does not list means an accepted alert always has text
        // keys. For example, an event type outside the switch returns false even if every other
        // field is present.
        if (eventType is null
            || memberName is null
            || messageId is null
            || FindTextKeys(eventType.Value) is null)
        {
            alert = null;
            return false;
        }

        // The null-forgiving operators hold because a non-null member name implies non-null
        // attributes, and a non-null message id implies a non-null message.
        alert = new FamilyAlert(
            MessageId: messageId,
            Type: eventType.Value,
            MemberName: memberName,
            DeviceName: attributes!.DeviceName,
            OccurredAt: ParseTime(attributes.EventTime),
            DefaultTitle: message!.UserNotification?.Title,
            DefaultBody: message.UserNotification?.Body,
            Link: attributes.Url);

        return true;
    }

    /// <summary>
    /// Any event type not listed maps to null, and TryRead treats that null as "unsupported".
    /// Adding a new alert type needs a new arm here, or its payloads are dropped.
    /// </summary>
    public static (FamilyAlertTranslationKeys Title, FamilyAlertTranslationKeys Body)? FindTextKeys(InAppNotificationEventType type) => type switch
    {
        InAppNotificationEventType.FamilyAlertScamCall => (FamilyAlertTranslationKeys.FamilyAlertScamCallTitle, FamilyAlertTranslationKeys.FamilyAlertScamCallBody),
        InAppNotificationEventType.FamilyAlertScamMessage => (FamilyAlertTranslationKeys.FamilyAlertScamMessageTitle, FamilyAlertTranslationKeys.FamilyAlertScamMessageBody),
        InAppNotificationEventType.FamilyAlertBlockedSiteOpened => (FamilyAlertTranslationKeys.FamilyAlertBlockedSiteOpenedTitle, FamilyAlertTranslationKeys.FamilyAlertBlockedSiteOpenedBody),
        InAppNotificationEventType.FamilyAlertScamSite => (FamilyAlertTranslationKeys.FamilyAlertScamSiteTitle, FamilyAlertTranslationKeys.FamilyAlertScamSiteBody),
        InAppNotificationEventType.FamilyAlertSessionHijacked => (FamilyAlertTranslationKeys.FamilyAlertSessionHijackedTitle, FamilyAlertTranslationKeys.FamilyAlertSessionHijackedBody),
        InAppNotificationEventType.FamilyAlertMalwareKept => (FamilyAlertTranslationKeys.FamilyAlertMalwareKeptTitle, FamilyAlertTranslationKeys.FamilyAlertMalwareKeptBody),
        InAppNotificationEventType.FamilyAlertSiteMarkedSafe => (FamilyAlertTranslationKeys.FamilyAlertSiteMarkedSafeTitle, FamilyAlertTranslationKeys.FamilyAlertSiteMarkedSafeBody),
        InAppNotificationEventType.FamilyAlertDataLeak => (FamilyAlertTranslationKeys.FamilyAlertDataLeakTitle, FamilyAlertTranslationKeys.FamilyAlertDataLeakBody),
        InAppNotificationEventType.FamilyAlertDoubleCharge => (FamilyAlertTranslationKeys.FamilyAlertDoubleChargeTitle, FamilyAlertTranslationKeys.FamilyAlertDoubleChargeBody),
        InAppNotificationEventType.FamilyAlertUnusualCharge => (FamilyAlertTranslationKeys.FamilyAlertUnusualChargeTitle, FamilyAlertTranslationKeys.FamilyAlertUnusualChargeBody),
        InAppNotificationEventType.FamilyAlertTransactionBurst => (FamilyAlertTranslationKeys.FamilyAlertTransactionBurstTitle, FamilyAlertTranslationKeys.FamilyAlertTransactionBurstBody),
        InAppNotificationEventType.FamilyAlertSuspiciousPayment => (FamilyAlertTranslationKeys.FamilyAlertSuspiciousPaymentTitle, FamilyAlertTranslationKeys.FamilyAlertSuspiciousPaymentBody),
        InAppNotificationEventType.FamilyAlertMemberJoined => (FamilyAlertTranslationKeys.FamilyAlertMemberJoinedTitle, FamilyAlertTranslationKeys.FamilyAlertMemberJoinedBody),
        InAppNotificationEventType.FamilyAlertMemberLeft => (FamilyAlertTranslationKeys.FamilyAlertMemberLeftTitle, FamilyAlertTranslationKeys.FamilyAlertMemberLeftBody),
        InAppNotificationEventType.FamilyAlertMonitoringChanged => (FamilyAlertTranslationKeys.FamilyAlertMonitoringChangedTitle, FamilyAlertTranslationKeys.FamilyAlertMonitoringChangedBody),
        InAppNotificationEventType.FamilyAlertCallProtectionOff => (FamilyAlertTranslationKeys.FamilyAlertCallProtectionOffTitle, FamilyAlertTranslationKeys.FamilyAlertCallProtectionOffBody),
        InAppNotificationEventType.FamilyAlertMessageProtectionOff => (FamilyAlertTranslationKeys.FamilyAlertMessageProtectionOffTitle, FamilyAlertTranslationKeys.FamilyAlertMessageProtectionOffBody),
        InAppNotificationEventType.FamilyAlertThreatProtectionProOff => (FamilyAlertTranslationKeys.FamilyAlertThreatProtectionProOffTitle, FamilyAlertTranslationKeys.FamilyAlertThreatProtectionProOffBody),
        InAppNotificationEventType.FamilyAlertRealTimeProtectionOff => (FamilyAlertTranslationKeys.FamilyAlertRealTimeProtectionOffTitle, FamilyAlertTranslationKeys.FamilyAlertRealTimeProtectionOffBody),
        InAppNotificationEventType.FamilyAlertDarkWebMonitorOff => (FamilyAlertTranslationKeys.FamilyAlertDarkWebMonitorOffTitle, FamilyAlertTranslationKeys.FamilyAlertDarkWebMonitorOffBody),
        _ => null
    };

    /// <summary>
    /// A null string or one that does not match TimeFormat gives null. AssumeUniversal gives the
    /// parsed value a zero offset, since the format carries no offset of its own.
    /// </summary>
    private static DateTimeOffset? ParseTime(string? time) =>
        DateTimeOffset.TryParseExact(
            time,
            TimeFormat,
            CultureInfo.InvariantCulture,
            DateTimeStyles.AssumeUniversal,
            out var value)
            ? value
            : null;
}
