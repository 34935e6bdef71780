/*
 * Handles logout triggered by a LogoutRequested event or, after init, by a TokenInvalidated event.
 * For a manual logout by a logged-in user, Logout first runs the before-logout steps within a
 * shared time limit. It always publishes a pause abort and requests a disconnect if the VPN is
 * active. For a logged-in user it then clears the user, starts token removal without awaiting it
 * and publishes unauthenticated, error and success events. Token removal completes a
 * TaskCompletionSource that WaitForFullyLoggedOut exposes, and exceptions are turned into
 * LogoutError events instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Errors;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Security.Authentication.Logout;

public class LogoutHandler(
    ICurrentUserManager currentUserManager,
    IUserTokenProvider userTokenProvider,
    IVpnConnectionStateService vpnConnectionStateService,
    IEventFacade eventFacade,
    ICurrentUser currentUser,
    ILorbeRelAuthorizer authorizer,
    IEventTarget events,
    IEnumerable<IBeforeLogout> beforeLogoutSteps,
    TimeProvider timeProvider,
    ILogger<LogoutHandler> logger) : IAfterInit, IEventHandler<LogoutRequested>, ILogoutHandler
{
    /// <summary>
    /// One limit for all steps together, not for each step.
    /// </summary>
    private static readonly TimeSpan _beforeLogoutTimeout = TimeSpan.FromSeconds(3);

    /// <summary>
    /// Null until the first logout of a logged-in user; each such logout replaces it.
    /// </summary>
    private TaskCompletionSource? _logoutTaskCompletionSource;

    public Task OnAfterInit()
    {
        events.Subscribe<TokenInvalidated>(HandleTokenInvalidated);

        return Task.CompletedTask;
    }

    public Task Handle(LogoutRequested notification, CancellationToken cancellationToken)
        => Logout(notification.Origin);

    /// <summary>
    /// Returns a completed task if no logout has ever removed tokens.
    /// </summary>
    public Task WaitForFullyLoggedOut() => _logoutTaskCompletionSource?.Task ?? Task.CompletedTask;

    private Task HandleTokenInvalidated(TokenInvalidated e, CancellationToken ct)
        => Logout(LogoutOrigin.TokenInvalidated);

    private async Task Logout(LogoutOrigin origin)
    {
        logger.LogInformation("Handling logout, origin: {origin}", origin);

        try
        {
            // Execute before-logout steps only when logging out from an authenticated user session.
            if (origin is LogoutOrigin.Manual && currentUser.IsLoggedIn())
            {
                await RunBeforeLogoutSteps().ConfigureAwait(false);
            }

            // Runs even when no user is logged in, so a logout without a session still aborts
            // pause and disconnects.
            Disconnect(origin);

            // Checked again because the before-logout steps are awaited first; without a logged-in
            // user, only the disconnect part happens.
            if (currentUser.IsLoggedIn())
            {
                eventFacade.PublishAndForget(new LogoutAttempt(origin));

                currentUserManager.Clear();

                // Not awaited, so UserUnauthenthicated goes out while un-authorize and token
                // removal may still be running; WaitForFullyLoggedOut is how callers wait for
                // them.
                RemoveTokenAfterUnAuthorize(origin).SafeIgnore(logger);

                await eventFacade.PublishAsync(new UserUnauthenthicated()).ConfigureAwait(false);
                await PublishErrors(origin);

                logger.LogInformation("Handling logout succeeded, origin: {origin}", origin);
                eventFacade.PublishAndForget(new LogoutSuccess(origin));
            }
        }
        catch (Exception ex)
        {
            HandleException(ex, origin);
        }
    }

    private async Task RunBeforeLogoutSteps()
    {
        using var timeout = new CancellationTokenSource(_beforeLogoutTimeout, timeProvider);

        try
        {
            // WaitAsync stops waiting at the timeout even if a step ignores the token, and logout
            // continues while that step keeps running.
            await Task.WhenAll(beforeLogoutSteps.Select(step => step.OnBeforeLogout(timeout.Token))).WaitAsync(timeout.Token).ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (timeout.IsCancellationRequested)
        {
            // Logout is resiliently proceeding.
            logger.LogWarning("Steps before logout did not finish within {Timeout}, logging out", _beforeLogoutTimeout);
        }
        catch (Exception ex)
        {
            // A step that fails, or is cancelled for any reason other than the timeout, is
            // reported and logout still goes ahead.
            logger.LogErrorReport(ex, "A step before logout failed, logging out");
        }
    }

    private async Task RemoveTokenAfterUnAuthorize(LogoutOrigin origin)
    {
        try
        {
            logger.LogInformation("Removing token information after unauthorization...");

            // Created before the first await, so it already exists when the un-awaited call
            // returns to Logout.
            _logoutTaskCompletionSource = new TaskCompletionSource();
            // For AccountDeleted the remote UnAuthorize call is skipped, but local token
            // information is still removed.
            if (origin != LogoutOrigin.AccountDeleted)
            {
                await authorizer.UnAuthorize().ConfigureAwait(false);
            }

            await userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            HandleException(ex, origin);
        }
        finally
        {
            // Completed in finally so a waiting login is released even when un-authorize or token
            // removal throws.
            _logoutTaskCompletionSource?.TrySetResult();
            logger.LogInformation("Removing token information after unauthorization... DONE!");
        }
    }

    private void HandleException(Exception e, LogoutOrigin origin)
    {
        eventFacade.PublishAndForget(new LogoutError(origin));
        logger.LogErrorReport(e, "Handling logout failed, origin: {origin}", origin);
    }

    private void Disconnect(LogoutOrigin origin)
    {
        // prevents vpnPauseService.Pause from happening after disconnect
        eventFacade.PublishAndForget(new AbortPauseRequested());

        // When the VPN is inactive, only the pause abort is published.
        if (!vpnConnectionStateService.IsActive)
        {
            return;
        }

        var analyticsData = new DisconnectAnalyticsData() { Origin = DetermineDisconnectOrigin(origin) };
        eventFacade.PublishAndForget(new LegacyDisconnectRequested(analyticsData));
    }

    private async Task PublishErrors(LogoutOrigin origin)
    {
        // Manual logouts show no login screen error; origins such as TokenInvalidated or
        // AccountDeleted publish LoginScreenError.
        if (origin != LogoutOrigin.Manual)
        {
            await eventFacade.PublishAsync(new LoginScreenError());
        }
    }

    /// <summary>
    /// Maps logout origin to disconnect analytics origin: TokenInvalidated and AccountDeleted map
    /// to FromException, Manual maps to TrayIcon, and anything else maps to Unknown.
    /// </summary>
    private static DisconnectOrigin DetermineDisconnectOrigin(LogoutOrigin logoutOrigin)
        => logoutOrigin switch
        {
            LogoutOrigin.TokenInvalidated => DisconnectOrigin.FromException,
            LogoutOrigin.AccountDeleted => DisconnectOrigin.FromException,
            LogoutOrigin.Manual => DisconnectOrigin.TrayIcon,
            _ => DisconnectOrigin.Unknown,
        };
}
