/*
 * Startup step that navigates to the login screen when no user is logged in. Unlike
 * LoginScreenHandler, it does not change the window or wait for a login. It returns true on both
 * paths.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

internal class LoginScreenNoWaitHandler : IStartupViewHandler
{
    private readonly ICurrentUser _currentUser;
    private readonly INavigator _navigator;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenHandler> _log;

    public LoginScreenNoWaitHandler(
        ICurrentUser currentUser,
        INavigator navigator,
        IDispatcher dispatcher,
        ILogger<LoginScreenHandler> log)
    {
        _currentUser = currentUser;
        _navigator = navigator;
        _dispatcher = dispatcher;
        _log = log;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _log.LogInformation("Starting Executing {name}", GetType().Name);
        if (_currentUser.IsLoggedIn())
        {
            _log.LogInformation("Finished Executing {name} due to user being logged in", GetType().Name);
            return true;
        }
        // Startup continues as soon as navigation completes, while the login screen is still open.
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToLogin(ref cancellationToken));
        return true;
    }
}
