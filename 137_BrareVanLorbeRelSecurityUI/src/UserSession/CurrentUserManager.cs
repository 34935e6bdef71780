/*
 * Keeps the current user and spreads each change to the rest of the app. SetUser replaces the user
 * outright: it stores it in ICurrentUser, cancels the status-change listeners, writes a serialized
 * user context into the state registry and starts the user-change listeners without awaiting them.
 * NotifyUserStatusChanged is for updates to the same signed-in user: it stores and publishes the
 * same way, then awaits the status-change listeners. Clear is SetUser with an UnknownUser.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using LorbeRel.Infrastructure.Notifications;
using User = BrareVan.LorbeRel.Security.Contracts.Models.Authentication.User;
using Autofac;
using BrareVan.LorbeRel.Security.Contracts.UserSession;

namespace BrareVan.LorbeRel.Security.UI.UserSession;

public sealed class CurrentUserManager : ICurrentUserManager, IDisposable
{
    private readonly ICurrentUser _currentUser;
    private readonly IStateRegistry _stateRegistry;
    private readonly ILogger<CurrentUserManager> _logger;
    private readonly Listeners<IOnUserChange, User> _userChangeListeners;
    private readonly Listeners<IOnUserStatusChange, User> _statusChangeListeners;

    public CurrentUserManager(ILifetimeScope lifetimeScope, ICurrentUser currentUser,
        IStateRegistry stateRegistry, ILogger<CurrentUserManager> logger)
    {
        this._currentUser = currentUser;
        this._stateRegistry = stateRegistry;
        this._logger = logger;
        // Both listener sets are built from the lifetime scope and logger passed in, and Dispose
        // releases them.
        this._userChangeListeners = new Listeners<IOnUserChange, User>(lifetimeScope, logger);
        this._statusChangeListeners = new Listeners<IOnUserStatusChange, User>(lifetimeScope, logger);
    }

    /// <summary>
    /// Change the current user, notify listeners.
    /// </summary>
    public void SetUser(User user)
    {
        _currentUser.SetUser(user);

        void StopPreviousStatusChange()
        {
            _statusChangeListeners.Cancel();
        }

        StopPreviousStatusChange();

        PublishUserContextState(user);

        // The task goes to SafeIgnore instead of being awaited, so SetUser returns before the
        // user-change listeners finish.
        _userChangeListeners.Notify(user).SafeIgnore(_logger);
    }

    /// <summary>
    /// Staying with the same user, just update it's account information, notify listeners.
    /// </summary>
    public async Task NotifyUserStatusChanged(User user)
    {
        // A status update whose Id differs from the stored user's, for example one arriving after
        // the user was replaced, changes nothing.
        if (user.Id != _currentUser.User.Id)
        {
            _logger.LogDebug(@$"Ignoring status change of a user who is no longer signed in");
            return;
        }
        _currentUser.SetUser(user);

        PublishUserContextState(user);
        await _statusChangeListeners.Notify(user).ConfigureAwait(false);
    }

    public void Clear()
    {
        SetUser(new UnknownUser());
    }

    public void Dispose()
    {
        _userChangeListeners.Dispose();
        _statusChangeListeners.Dispose();
    }

    private void PublishUserContextState(User user)
    {
        _stateRegistry.Set(
            "user!.context",
            UserContextStateValue.From(user).Serialize());
    }
}
