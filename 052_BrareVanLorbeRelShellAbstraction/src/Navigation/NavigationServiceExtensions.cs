using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

/// <summary>
/// Provides extension methods for implementations of the <see cref="INavigator"/> interface.
/// </summary>
public static class NavigationServiceExtensions
{
    /// <summary>
    /// Requests navigation to the specified destination.
    /// </summary>
    /// <param name="navigator">The navigation service instance.</param>
    /// <param name="uri">Destination address.</param>
    /// <param name="ct">A <see cref="CancellationToken"/> that can be used to request cancellation of the operation.</param>
    public static Task Navigate(this INavigator navigator, NavigationUri uri, in CancellationToken ct)
    {
        // Sends no argument and the shared default options, which means a null Parent.
        return navigator.Navigate(uri, null, NavigationOptions.Default, ct);
    }

    /// <summary>
    /// Requests navigation to the specified destination with an argument.
    /// </summary>
    /// <param name="navigator">The navigation service instance.</param>
    /// <param name="uri">Destination address.</param>
    /// <param name="args">An object argument passed to the destination.</param>
    /// <param name="ct">A <see cref="CancellationToken"/> that can be used to request cancellation of the operation.</param>
    public static Task Navigate(this INavigator navigator, NavigationUri uri, object? args, in CancellationToken ct)
    {
        // The shared Default instance is passed to each call; its only property is init-only, so
        // callers cannot change it after creation.
        return navigator.Navigate(uri, args, NavigationOptions.Default, ct);
    }
}
