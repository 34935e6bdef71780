/*
 * Contract for an asynchronous, cancellable callback that receives NavigationArgs before
 * navigation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;

public interface IBeforeNavigation
{
    Task OnBeforeNavigation(NavigationArgs args, CancellationToken ct);
}
