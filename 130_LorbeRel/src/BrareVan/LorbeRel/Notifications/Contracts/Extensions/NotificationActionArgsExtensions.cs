/*
 * Reads the navigation target out of NotificationActionArgs, keyed by the same constant that
 * CreateNavigationAction writes.
 */
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;

namespace BrareVan.LorbeRel.Notifications.Contracts.Extensions;

public static class NotificationActionArgsExtensions
{
    internal const string NavigateToAction = "NavigateTo";

    /// <summary>
    /// The key is matched with the dictionary's own comparer, which is case-sensitive unless the
    /// dictionary was built otherwise.
    /// </summary>
    public static bool IsNavigation(this NotificationActionArgs args) => args.Arguments.ContainsKey(NavigateToAction);

    /// <summary>
    /// A missing key returns an empty string rather than null.
    /// </summary>
    public static string GetNavigationUri(this NotificationActionArgs args) =>
        args.Arguments.TryGetValue(NavigateToAction, out var uri) ? uri : string.Empty;
}
