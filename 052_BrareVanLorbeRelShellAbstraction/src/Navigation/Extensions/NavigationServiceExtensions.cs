/*
 * Shorthand Navigate overloads that call the navigator's four-argument Navigate and fill in
 * NavigationOptions.Default, plus null args where none are given.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;

public static class NavigationServiceExtensions
{
    public static Task Navigate(this INavigator navigator, NavigationUri uri, in CancellationToken ct) =>
        navigator.Navigate(uri, null, NavigationOptions.Default, ct);

    /// <summary>
    /// Passes the caller's args through unchanged; the token, taken as an in parameter, is
    /// forwarded as is.
    /// </summary>
    public static Task Navigate(this INavigator navigator, NavigationUri uri, object? args, in CancellationToken ct) =>
        navigator.Navigate(uri, args, NavigationOptions.Default, ct);
}
