/*
 * Runs one login attempt and reduces every outcome to a LoginAttemptResult. AttemptUserLogin first
 * waits for any logout to finish, then races the authenticate-then-fetch-user sequence against a
 * fixed timeout. Authentication must succeed before the current user is requested. A fetched user
 * is announced by publishing UserLoggedIn, which NotifyUserLoggedInCommand turns into the current
 * user.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Authentication.Logout;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class UserLoginService : IUserLoginService
{
    private readonly IEventFacade _eventFacade;
    private readonly ILorbeRelAuthorizer _authorizer;
    private readonly IUserDataRetriever _userDataRetriever;
    private readonly ILogger<UserLoginService> _logger;
    private readonly ILogoutHandler _logoutHandler;

    // If authentication does not complete in time, report a timeout so the login flow
    // can recover instead of sitting on the button loader indefinitely.
    private readonly TimeSpan _authenticationTimeoutDuration;

    public UserLoginService(
        IEventFacade eventFacade,
        ILorbeRelAuthorizer authorizer,
        IUserDataRetriever userDataRetriever,
        ILogger<UserLoginService> logger,
        ILogoutHandler logoutHandler)
    {
        _eventFacade = eventFacade;
        _authorizer = authorizer;
        _userDataRetriever = userDataRetriever;
        _logger = logger;
        _logoutHandler = logoutHandler;
        // Fixed at 120 seconds here rather than read from configuration.
        _authenticationTimeoutDuration = TimeSpan.FromSeconds(120);
    }

    public async Task<LoginAttemptResult> AttemptUserLogin()
    {
        // Awaiting full logout first keeps a new login from overlapping a logout that is still in
        // progress.
        await _logoutHandler.WaitForFullyLoggedOut();

        // The login task is not cancelled when the delay wins; it keeps running and its result is
        // discarded. For example, an authorize call that takes 130 seconds yields TimedOut at 120
        // seconds.
        var loginTask = PerformAuthenticationAndLogin();
        var timeoutTask = Task.Delay(_authenticationTimeoutDuration);

        var completedTask = await Task.WhenAny(loginTask, timeoutTask);
        if (completedTask == loginTask)
        {
            // Awaiting cannot throw here because PerformAuthenticationAndLogin turns every
            // exception into TemporaryFailure.
            return await loginTask;
        }

        _logger.LogWarning("User login process timed out.");
        return LoginAttemptResult.TimedOut;
    }

    private async Task<LoginAttemptResult> PerformAuthenticationAndLogin()
    {
        try
        {
            var authenticationResult = await Authenticate();
            // Any non-success from authentication is returned unchanged, so user data is never
            // fetched without an authorized session.
            if (authenticationResult != LoginAttemptResult.Success)
            {
                return authenticationResult;
            }

            return await LoginUser();
        }
        catch (Exception ex)
        {
            // Exceptions from either step, including the event publish, become a TemporaryFailure
            // rather than escaping to the caller.
            _logger.LogError(ex, "Exception during user login");
            return LoginAttemptResult.TemporaryFailure;
        }
    }

    private async Task<LoginAttemptResult> Authenticate()
    {
        var authResult = await _authorizer.TryAuthorize();
        if (authResult.Success)
        {
            return LoginAttemptResult.Success;
        }

        _logger.LogInformation("Authentication failed. Api response: {response}", authResult.Response);

        // SessionExpired and Failed end the session for good, a too-many-requests response is
        // reported separately, and any other response counts as temporary.
        return authResult.Response switch
        {
            AuthorizationResponse.SessionExpired or AuthorizationResponse.Failed =>
                LoginAttemptResult.PermanentlyLoggedOut,
            AuthorizationResponse.RequestFailedWithTooManyRequests => LoginAttemptResult.FailedWithTooManyRequests,
            _ => LoginAttemptResult.TemporaryFailure,
        };
    }

    private async Task<LoginAttemptResult> LoginUser()
    {
        CurrentUserResult userResult = await _userDataRetriever.GetCurrentUser();
        if (userResult.Success)
        {
            // Success is reported only after the user data has been fetched and UserLoggedIn has
            // been published.
            await _eventFacade.PublishAsync(new UserLoggedIn(userResult.User));
            return LoginAttemptResult.Success;
        }

        _logger.LogInformation("User login failed. Api response: {userSuccess}", userResult.ResultType);
        // A failed user fetch is always treated as temporary, whatever its result type.
        return LoginAttemptResult.TemporaryFailure;
    }
}
