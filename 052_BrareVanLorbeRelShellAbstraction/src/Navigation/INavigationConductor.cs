/*
 * Navigation container that can also asynchronously activate a given child object.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Navigation;

public interface INavigationConductor : INavigationContainer
{
    Task ActivateChild(object child, CancellationToken ct);
}
