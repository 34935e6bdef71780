/*
 * Startup step that shows the login screen when nobody is logged in. If a user is already logged
 * in, it returns true at once. Otherwise it resets and constrains the shell window and navigates
 * to login on the dispatcher. It then blocks until LoginScreenStateWaiter is released by a
 * UserLoggedIn event and returns that waiter's result.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

internal class LoginScreenHandler : IStartupViewHandler
{
    private readonly ICurrentUser _currentUser;
    private readonly INavigator _navigator;
    private readonly LoginScreenStateWaiter _loginScreenStateWaiter;
    private readonly IShellWindowController _shellWindowController;
    private readonly IDispatcher _dispatcher;
    private readonly ILogger<LoginScreenHandler> _log;

    public LoginScreenHandler(
        ICurrentUser currentUser,
        INavigator navigator,
        LoginScreenStateWaiter loginScreenStateWaiter,
        IShellWindowController shellWindowController,
        IDispatcher dispatcher,
        ILogger<LoginScreenHandler> log)
    {
        _currentUser = currentUser;
        _navigator = navigator;
        _loginScreenStateWaiter = loginScreenStateWaiter;
        _shellWindowController = shellWindowController;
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

        // The window is sized and constrained before navigation, so the login view opens in the
        // default layout.
        _shellWindowController.SetDefaultWindowSize();
        _shellWindowController.ConstrainWindow();
        // Navigation runs through the dispatcher and is awaited before the wait starts, so the
        // login screen exists before blocking.
        await _dispatcher.InvokeAsync(() => _navigator.NavigateToLogin(ref cancellationToken));
        return await _loginScreenStateWaiter.Wait(cancellationToken).ConfigureAwait(false);
    }
}
