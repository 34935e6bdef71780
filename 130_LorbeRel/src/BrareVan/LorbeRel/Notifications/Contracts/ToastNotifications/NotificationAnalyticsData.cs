/*
 * Analytics label, action and origin attached to notifications, with optional show and interaction
 * events. Equality and hashing use only Label, Action and Origin.
 */
using LorbeRel.Core.Common;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

public class NotificationAnalyticsData
{
    public NotificationAnalyticsData(string label, string? action = null, NotificationOrigin origin = NotificationOrigin.App)
    {
        Action = action;
        Label = label;
        Origin = origin;
    }

    /// <summary>
    /// Gets or sets an action of analytics entry.
    /// </summary>
    public string? Action { get; set; }

    /// <summary>
    /// Gets or sets a label of analytics entry.
    /// </summary>
    public string Label { get; set; }
    /// <summary>
    /// Set only through the constructor and defaults to App when not given.
    /// </summary>
    public NotificationOrigin Origin { get; }

    public NotificationAnalyticsEvent? ShowAnalytics { get; init; }

    public NotificationAnalyticsEvent? InteractionAnalytics { get; init; }

    /// <summary>
    /// ShowAnalytics and InteractionAnalytics are left out, so entries that differ only in those
    /// events are equal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        var other = obj as NotificationAnalyticsData;

        return Equals(Label, other?.Label)
               && Equals(Action, other?.Action)
               && Equals(Origin, other?.Origin);
    }

    public override int GetHashCode() => (Action, Label, Origin).GetHashCode();

    /// <summary>
    /// For example, label "open", action "click" and origin App give "open-click--App". A null
    /// action gives "open---App".
    /// </summary>
    public override string ToString() => $"{Label}-{Action}--{Origin}";
}
