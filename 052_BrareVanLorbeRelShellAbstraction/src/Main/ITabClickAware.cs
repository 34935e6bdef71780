/*
 * Contract for an asynchronous, cancellable callback when a tab is clicked.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main;

public interface ITabClickAware
{
    Task OnTabClicked(CancellationToken ct);
}
