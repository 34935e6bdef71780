/*
 * Startup view step that logs its start, has the dispatcher run navigation to the main view,
 * awaits that call, logs completion and reports success.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Main.Startup;

internal class MainScreenHandler : IStartupViewHandler
{
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;
    private ILogger<MainScreenHandler> _logger;

    public MainScreenHandler(
        INavigator navigator,
        IDispatcher dispatcher,
        ILogger<MainScreenHandler> log)
    {
        _logger = log;
        _navigator = navigator;
        _dispatcher = dispatcher;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _logger.LogInformation("Starting Executing {name}", GetType().Name);
        // The lambda captures the token, so NavigateToMain receives a reference to the captured
        // variable rather than a copy.
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToMain(ref cancellationToken));
        _logger.LogInformation("Finished Executing {name}", GetType().Name);
        // Returns true whenever the awaited call completes; there is no false path.
        return true;
    }
}
