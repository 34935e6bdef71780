/*
 * Asynchronous initialization callback that takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;

public interface IInitializeAware
{
    Task OnInitialize(CancellationToken ct);
}
