using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Shows the "Loading" screen while the rest of the startup flow runs.
/// </summary>
public class LoadingScreenHandler(INavigator navigator, IDispatcher dispatcher) : IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        await dispatcher.InvokeAsync(() => navigator.Navigate("Loading", cancellationToken), cancellationToken);
        return true;
    }
}
