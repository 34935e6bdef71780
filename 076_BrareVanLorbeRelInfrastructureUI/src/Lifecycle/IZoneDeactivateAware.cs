/*
 * Asynchronous zone deactivation callback that takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IZoneDeactivateAware
{
    Task OnZoneDeactivate(CancellationToken ct);
}
