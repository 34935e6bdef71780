/*
 * Declares a cancellable async hook that runs when an object is activated.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IActivateAware
{
    Task OnActivate(CancellationToken ct);
}
