/*
 * Builds the action link for a family alert: it appends a fixed set of tracking query parameters
 * to the URL the alert carries and picks the localized button text from the alert type. When the
 * alert has no link, Create returns null, and callers then show no button.
 */
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Family.Alerts;

internal sealed record FamilyAlertLink(string Url, string Text)
{
    /// <summary>
    /// These parameters start with neither '?' nor '&amp;', because Create adds the right joiner in
    /// front of them.
    /// </summary>
    private const string TrackingParameters = "owner_id=lorberel" +
                                             "&utm_medium=app" +
                                             "&utm_source=lorberel-windows" +
                                             "&utm_campaign=family_alert" +
                                             "&nm=app" +
                                             "&ns=lorberel-windows" +
                                             "&nc=family_alert";

    public static FamilyAlertLink? Create(FamilyAlert alert)
    {
        var link = alert.Link;
        // A null link and an empty string both fail this pattern.
        if (link is not { Length: > 0 })
        {
            return null;
        }

        // A link "page" becomes "page?owner_id=lorberel&…", while "page?x=1" becomes
        // "page?x=1&owner_id=lorberel&…".
        var separator = link.Contains('?')
                            ? '&'
                            : '?';
        return new FamilyAlertLink($"{link}{separator}{TrackingParameters}",
                                   TextKey(alert.Type).GetEnumValue());
    }

    /// <summary>
    /// Member joined and monitoring changed use the view-member text, and member left uses
    /// manage-group; every other type falls back to view-details.
    /// </summary>
    private static FamilyAlertTranslationKeys TextKey(InAppNotificationEventType type) => type switch
    {
        InAppNotificationEventType.FamilyAlertMemberJoined or
        InAppNotificationEventType.FamilyAlertMonitoringChanged
            => FamilyAlertTranslationKeys.FamilyAlertViewMemberButtonText,

        InAppNotificationEventType.FamilyAlertMemberLeft
            => FamilyAlertTranslationKeys.FamilyAlertManageGroupButtonText,

        _ => FamilyAlertTranslationKeys.FamilyAlertViewDetailsButtonText
    };
}
