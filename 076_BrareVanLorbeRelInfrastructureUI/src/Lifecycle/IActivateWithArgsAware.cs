/*
 * Lets a component receive the navigation request, with URI and source, that activated it.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IActivateWithArgsAware
{
    Task OnActivateWith(NavigationRequest navigationRequest, CancellationToken ct);
}
