/*
 * Contract for an asynchronous, cancellable callback when availability changes.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

public interface IAvailabilityChangeAware
{
    Task OnAvailabilityChange(CancellationToken ct);
}
