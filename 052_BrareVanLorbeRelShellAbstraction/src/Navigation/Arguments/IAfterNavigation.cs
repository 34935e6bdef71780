/*
 * Contract for an asynchronous, cancellable callback that receives NavigationArgs after
 * navigation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;

public interface IAfterNavigation
{
    Task OnAfterNavigation(NavigationArgs args, CancellationToken ct);
}
