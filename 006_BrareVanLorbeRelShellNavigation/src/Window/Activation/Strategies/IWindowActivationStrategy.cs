/*
 * Activates the window for a navigation segment; implementations are looked up keyed by segment
 * name.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Window.Activation.Strategies;

internal interface IWindowActivationStrategy
{
    Task Activate(NavigationState state, CancellationToken ct);
}
