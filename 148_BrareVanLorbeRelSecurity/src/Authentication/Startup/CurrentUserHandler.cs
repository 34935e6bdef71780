/*
 * Resolves the current user during startup. On success it stores the user and announces
 * AuthSuccess. On failure it clears the stored user and announces the failure as a LoginError
 * tagged with where the attempt came from. When the no-net banner feature is on, it also asks for
 * network polling. Execute returns the retrieval's Success flag unchanged.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Authentication.Analytics;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Security.Messages.Login;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

internal class CurrentUserHandler : IStartupViewHandler
{
    private readonly IUserDataRetriever _userDataRetriever;
    private readonly IAuthAttemptRepository _authAttemptRepository;
    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUserManager _currentUserManager;
    private readonly ILogger<CurrentUserHandler> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public CurrentUserHandler(
        IEventFacade eventFacade,
        ICurrentUserManager currentUserManager,
        IUserDataRetriever userDataRetriever,
        IAuthAttemptRepository authAttemptRepository,
        ILogger<CurrentUserHandler> logger,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _userDataRetriever = userDataRetriever;
        _authAttemptRepository = authAttemptRepository;
        _eventFacade = eventFacade;
        _currentUserManager = currentUserManager;
        _logger = logger;
        _featureConfig = featureConfig;
    }

    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        _logger.LogDebug("Trying to get current user");
        // Read before the user fetch and passed into LoginError on failure. It is User when a
        // login attempt was recorded and Startup otherwise.
        var origin = _authAttemptRepository.WasLoginAttempted()
            ? LoginErrorOrigin.User
            : LoginErrorOrigin.Startup;

        var userResult = await _userDataRetriever.GetCurrentUser(cancellationToken);
        if (userResult.Success)
        {
            // The user is stored before AuthSuccess is published, so handlers of that event can
            // already read it. PublishAndForget does not wait for those handlers.
            HandleSuccessfulUserRetrieval(userResult);
            _eventFacade.PublishAndForget(new AuthSuccess(), cancellationToken);
        }
        else
        {
            // Published without awaiting, ahead of the awaited LoginError below.
            _eventFacade.PublishAndForget(new FailedToGetCurrentUserData(), cancellationToken);
            await HandleFailedUserRetrieval(userResult, origin, cancellationToken);
        }

        return userResult.Success;
    }

    private async Task HandleFailedUserRetrieval(
        CurrentUserResult userResult,
        LoginErrorOrigin origin,
        CancellationToken cancellationToken)
    {
        // Clearing first means no user from an earlier run survives a failed retrieval.
        _currentUserManager.Clear();
        _logger.LogInformation("Current user startup authentication failed. Result: {result}",
            userResult.ResultType);

        // Only NotConnected is passed through. Every other failing ResultType is reported as
        // Failure.
        if (userResult.ResultType == ApiResultType.NotConnected)
        {
            await _eventFacade.PublishAsync(
                new LoginError(ApiResultType.NotConnected, origin),
                cancellationToken);
        }
        else
        {
            await _eventFacade.PublishAsync(
                new LoginError(ApiResultType.Failure, origin),
                cancellationToken);
        }

        // Read through CurrentValue, so a config change applies to the next failure without a
        // restart.
        if (_featureConfig.CurrentValue.IsLoginNoNetBannerEnabled)
        {
            _eventFacade.PublishAndForget(
                new InitiatePollingForNetworkConnection(NetworkPollingSource.UserDataResolutionFailure),
                cancellationToken);
        }
    }

    private void HandleSuccessfulUserRetrieval(CurrentUserResult userResult)
    {
        _logger.LogInformation("Current user startup authentication successful");

        _currentUserManager.SetUser(userResult.User);
    }
}
