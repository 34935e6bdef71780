/*
 * Argument bundle for a notification action: a group, string key/value pairs and optional
 * analytics. Equality compares the arguments by content through CompareDictionary.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Notifications.Contracts.Extensions;

namespace BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

public class NotificationActionArgs
{
    public NotificationActionArgs(
        string group,
        Dictionary<string, string> arguments,
        NotificationAnalyticsData? notificationAnalyticsData = null)
    {
        Group = group;
        NotificationAnalyticsData = notificationAnalyticsData;
        Arguments = arguments;
    }

    public string Group { get; }
    public NotificationAnalyticsData? NotificationAnalyticsData { get; set; }
    public Dictionary<string, string> Arguments { get; }

    /// <summary>
    /// A null or foreign argument fails: Group is compared with null, and CompareDictionary returns
    /// false when only one dictionary is null.
    /// </summary>
    public override bool Equals(object? obj)
    {
        var other = obj as NotificationActionArgs;

        return Equals(Group, other?.Group)
               && Equals(NotificationAnalyticsData, other?.NotificationAnalyticsData)
               && Arguments.CompareDictionary(other?.Arguments);
    }

    public override int GetHashCode() => (Group, NotificationAnalyticsData, Arguments).GetHashCode();

    /// <summary>
    /// Builds a single-entry dictionary under the NavigateTo key, which IsNavigation and
    /// GetNavigationUri later read back.
    /// </summary>
    public static NotificationActionArgs CreateNavigationAction(string group, string uri) => new(
        group,
        new Dictionary<string, string>
        {
            { NotificationActionArgsExtensions.NavigateToAction, uri }
        });
}
