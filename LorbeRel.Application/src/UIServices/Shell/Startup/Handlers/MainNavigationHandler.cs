using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Opens the main screen on the UI thread; the last step of a successful startup.
/// </summary>
public class MainNavigationHandler(INavigator navigator, IDispatcher dispatcher) : IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        await dispatcher.InvokeAsync(() => navigator.NavigateToMain(cancellationToken), cancellationToken);
        return true;
    }
}
