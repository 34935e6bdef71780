/*
 * Re-syncs a newly registered user whose VPN subscription is not yet active. A check runs when a
 * logged-in user's VPN connects, and also through a 24-hour periodic task that starts on login and
 * stops on logout. The check acts only for users registered within the last day, at most once per
 * instance, and not while a re-sync is already running. The re-sync retries authentication with
 * growing delays until the subscription becomes active.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Models.Vpn;
using Polly;
using VpnState = LorbeRel.Core.Models.Vpn.VpnState;

namespace BrareVan.LorbeRel.Security.UI.Expiration.Services;

public class ExpiredMembershipObserver : IOnUserChange, IDisposable, IEventHandler<VpnConnectionStateChanged>
{
    private readonly IPeriodicTask _userCheckTask;
    private readonly IUserDataSynchronizer _synchronizer;
    private readonly ICurrentUser _currentUser;
    private readonly ILogger<ExpiredMembershipObserver> _log;
    /// <summary>
    /// Starts true and is cleared on the first qualifying check, so each instance re-syncs at most
    /// once.
    /// </summary>
    private bool _retryNewUserCheck;
    /// <summary>
    /// Set while a re-sync runs, so an overlapping VPN event or periodic tick returns without
    /// starting another.
    /// </summary>
    private bool _recheckingUser;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExpiredMembershipObserver"/> class.
    /// </summary>
    /// <param name="userCheckTask">Periodic task for silently checking membership state.</param>
    /// <param name="synchronizer">Synchronizer for authenticating and refreshing data in the background.</param>
    /// <param name="currentUser">Current user.</param>
    /// <param name="log">Logger.</param>
    public ExpiredMembershipObserver(
        IPeriodicTaskFactory userCheckTask,
        IUserDataSynchronizer synchronizer,
        ICurrentUser currentUser,
        ILogger<ExpiredMembershipObserver> log)
    {
        // Created once per instance with a fixed 24-hour interval; Dispose releases it.
        _userCheckTask = userCheckTask.Create(TimeSpan.FromHours(24));
        _synchronizer = synchronizer;
        _currentUser = currentUser;
        _log = log;
        _retryNewUserCheck = true;
    }

    public async Task Handle(
        VpnConnectionStateChanged notification,
        CancellationToken token)
    {
        await UpdateVpnState(notification.State.State);
    }

    public async Task UpdateVpnState(VpnState state)
    {
        switch (state)
        {
            // Any other state, and Connected with no logged-in user, falls through with no check.
            case VpnState.Connected when _currentUser.IsLoggedIn():
                await CheckIfExpired();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns a completed task because starting or stopping the periodic task is done
    /// synchronously here.
    /// </summary>
    public Task OnUserChanged(User user, CancellationToken token)
    {
        if (user.IsLoggedIn())
        {
            _userCheckTask.Start(CheckIfExpired);
        }
        else
        {
            _userCheckTask.Stop();
        }

        return Task.CompletedTask;
    }

    private async Task CheckIfExpired(CancellationToken ct = default)
    {
        if (_currentUser.IsNotYetActivatedVpnSubscription())
        {
            if (!_recheckingUser)
            {
                if (_retryNewUserCheck)
                {
                    // Example: a user registered 20 hours ago passes and one registered 30 hours
                    // ago does not. A missing RegistrationDate becomes DateTime.MinValue, which
                    // never passes.
                    if (_currentUser.User.RegistrationDate.GetValueOrDefault().ToUniversalTime() >
                        DateTime.UtcNow.Subtract(TimeSpan.FromDays(1)))
                    {
                        _recheckingUser = true;

                        _log.LogInformation("Retrying to sync user information...");
                        // Cleared before the re-sync, so later checks skip it even if this attempt
                        // never activates the subscription.
                        _retryNewUserCheck = false;
                        await RecheckNewUserSubscription();
                        _recheckingUser = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The subscription information is not updated immediately when registering a new user.
    /// This method will periodically re-authenticate the user to check if the subscription has been updated.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation.</returns>
    private async Task RecheckNewUserSubscription()
    {
        // Runs the action once, then retries up to 4 times while the subscription is inactive,
        // waiting 15, 30, 45 and 60 seconds (150 seconds in all). After the last attempt the
        // result is returned as is, and exceptions pass through because this policy handles
        // results only.
        await Policy
            .HandleResult<ICurrentUser>(x => !x.IsVpnSubscriptionActive())
            .WaitAndRetryAsync(4, retryAttempt => TimeSpan.FromSeconds(retryAttempt * 15))
            .ExecuteAsync(
                async () =>
                {
                    _log.LogInformation("Re-syncing user info...");
                    await _synchronizer.TryAuthenticate();
                    _log.LogInformation("Re-syncing user info... Sub Active: {isSubActive}", _currentUser.IsVpnSubscriptionActive());
                    return _currentUser;
                });
    }

    /// <summary>
    /// Disposes the periodic task created in the constructor.
    /// </summary>
    public void Dispose()
    {
        _userCheckTask.Dispose();
    }
}
