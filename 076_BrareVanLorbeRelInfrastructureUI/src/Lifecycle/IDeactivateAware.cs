/*
 * Asynchronous deactivation callback that takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IDeactivateAware
{
    Task OnDeactivate(CancellationToken ct);
}
