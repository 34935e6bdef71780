/*
 * Describes one toast notification: texts, images, analytics, actions and grouping. Value equality
 * and hashing cover every property except HeroImage, UseIconFallback and KeepOnScreen. The action
 * list is compared element by element using NotificationAction equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

public class Notification
{
    public Notification(
        string? title,
        string? content,
        string? defaultActionArguments,
        NotificationAnalyticsData? notificationAnalyticsData,
        IEnumerable<NotificationAction> actions,
        string? messageId,
        string? group)
    {
        Title = title;
        Content = content;
        DefaultActionArguments = defaultActionArguments;
        NotificationAnalyticsData = notificationAnalyticsData;
        Actions = actions;
        MessageId = messageId;
        Group = group;
    }

    /// <summary>
    /// Parameterless construction keeps the defaults: icon fallback on and an empty action list.
    /// </summary>
    public Notification()
    {
    }

    public string? Title { get; set; }
    public string? Content { get; set; }
    public string? DefaultActionArguments { get; set; }
    public Uri? AppLogoOverrideImage { get; set; }
    public Uri? HeroImage { get; set; }
    public bool UseIconFallback { get; set; } = true;
    public NotificationAnalyticsData? NotificationAnalyticsData { get; set; }
    public IEnumerable<NotificationAction> Actions { get; set; } = new List<NotificationAction>();
    public string? MessageId { get; set; } = null;
    public string? Group { get; set; } = null;
    public bool KeepOnScreen { get; set; }

    public override bool Equals(object? obj)
    {
        // A null or non-Notification argument gives a null other. The field checks may still pass
        // when every field is null, so the final not-null check is what returns false.
        var other = obj as Notification;
        return Equals(Title, other?.Title)
               && Equals(Content, other?.Content)
               && Equals(DefaultActionArguments, other?.DefaultActionArguments)
               && Equals(MessageId, other?.MessageId)
               && Equals(Group, other?.Group)
               && Equals(AppLogoOverrideImage, other?.AppLogoOverrideImage)
               && Equals(NotificationAnalyticsData, other?.NotificationAnalyticsData)
               && other is not null && Actions.SequenceEqual(other.Actions);
    }

    /// <summary>
    /// Actions is hashed element by element in order, so two equal notifications with distinct
    /// action lists hash alike.
    /// </summary>
    public override int GetHashCode() =>
        (Title, Content, DefaultActionArguments, MessageId, Group, AppLogoOverrideImage, NotificationAnalyticsData, Actions.Aggregate(0, (hash, action) => HashCode.Combine(hash, action))).GetHashCode();

    /// <summary>
    /// For example, Title "Hi", Content "Body", MessageId "m1", Group "g" and arguments "a" give
    /// "Hi - Body - m1 - g - a", then a new line and "Analytics:" followed by the analytics text.
    /// </summary>
    public override string ToString() => $"{Title} - {Content} - {MessageId} - {Group} - {DefaultActionArguments}\n"
                                         + $"Analytics:{NotificationAnalyticsData}";
}
