/*
 * Re-reads the signed-in user's data on a schedule and on request, and reports status changes to
 * ICurrentUserManager. As a user-change listener, it starts a persisted periodic task when a
 * logged-in user appears and stops it on logout. Each check, whether it comes from the task or
 * from a UserServiceUpdateRequested event, runs the deprecation check, requires a renewal token
 * and fetches the current user. It notifies only when that user's status differs from the stored
 * one.
 */
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using LorbeRel.Core.Messages.Settings;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Infrastructure.Notifications;

namespace BrareVan.LorbeRel.Security.UI.UserSession;

public sealed class UserDataSynchronizer
    : IUserDataSynchronizer, IOnUserChange, IEventHandler<UserServiceUpdateRequested>, IDisposable
{
    /// <summary>
    /// Fixed id under which the periodic task is persisted, shared by every instance.
    /// </summary>
    private static readonly Guid _jobId = new Guid("2713CB49-75D8-40BA-BFD6-FE6F0EFF79EF");

    private readonly IUserDataRetriever _userDataRetriever;
    private readonly IAppDeprecationService _appDeprecationService;
    private readonly ICurrentUser _currentUser;
    private readonly ICurrentUserManager _currentUserManager;
    private readonly IUserTokenProvider _userTokenProvider;
    private readonly IPeriodicTask _periodicTask;
    private bool _taskStarted;

    public UserDataSynchronizer(
        IUserDataRetriever userDataRetriever,
        IPeriodicTaskFactory periodicTaskFactory,
        IAppDeprecationService appDeprecationService,
        ICurrentUser currentUser,
        ICurrentUserManager currentUserManager,
        IUserTokenProvider userTokenProvider)
    {
        _userDataRetriever = userDataRetriever;
        _appDeprecationService = appDeprecationService;
        _currentUser = currentUser;
        _currentUserManager = currentUserManager;
        _userTokenProvider = userTokenProvider;

        // Wraps a one-hour periodic task in a persisted task identified by _jobId with a 24-hour
        // span.
        _periodicTask = periodicTaskFactory.CreatePersistedPeriodicTask(
            _jobId,
            periodicTaskFactory.Create(TimeSpan.FromHours(1)),
            TimeSpan.FromHours(24));
    }

    public Task OnUserChanged(Contracts.Models.Authentication.User user, CancellationToken cancellationToken)
    {
        // _taskStarted keeps repeated logged-in changes from restarting the task: login A starts
        // it, a switch to logged-in B leaves it running, and a logout stops it and resets the flag
        // for the next login.
        if (user.IsLoggedIn() && !_taskStarted)
        {
            _taskStarted = true;
            _periodicTask.Start(TryAuthenticate);
        }
        else if (!user.IsLoggedIn())
        {
            _taskStarted = false;
            _periodicTask.Stop();
        }

        return Task.CompletedTask;
    }

    public Task Handle(UserServiceUpdateRequested notification, CancellationToken cancellationToken)
    {
        return TryAuthenticate(cancellationToken);
    }

    public async Task<bool> TryAuthenticate(CancellationToken ct = default)
    {
        await _appDeprecationService.DeprecationCheck();

        if (!await _userTokenProvider.TryFetchRenewalToken())
        {
            return false;
        }

        CurrentUserResult authResult = await _userDataRetriever.GetCurrentUser(ct);
        // A missing user or an unchanged status skips the notification, yet Success is still
        // returned as reported.
        if (authResult.User is null || _currentUser.IsStatusEqual(authResult.User))
        {
            return authResult.Success;
        }

        await _currentUserManager.NotifyUserStatusChanged(authResult.User);

        return authResult.Success;
    }

    public void Dispose()
    {
        _periodicTask.Dispose();
    }
}
