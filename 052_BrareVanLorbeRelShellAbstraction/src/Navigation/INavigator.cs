/*
 * Navigates asynchronously to a NavigationUri, with optional arguments, NavigationOptions and a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public interface INavigator
{
    Task Navigate(NavigationUri uri, object? args, NavigationOptions options, CancellationToken ct);
}
