/*
 * Contract for an asynchronous activation callback that takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IActivateAware
{
    Task OnActivate(CancellationToken ct);
}
