/*
 * Runs the startup authorization check and decides whether the app may continue as a logged-in
 * user. Execute asks ILorbeRelAuthorizer to authorize and returns true on success. Otherwise it
 * reacts by failure kind: a missing renewal token is treated as a plain logged-out start, while
 * any other failure or exception requests a logout. The finally block clears the current user on
 * every unauthorized outcome. When the no-network banner feature is enabled, it also starts
 * network polling for failures other than a missing token or an already logged-out state.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Messages.Settings;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

namespace BrareVan.LorbeRel.Security.Authentication.Startup
{
    /// <summary>
    /// Verifies if only user can access the application.
    /// </summary>
    internal class AuthorizationHandler : IStartupViewHandler
    {
        private readonly ILorbeRelAuthorizer _authorizer;
        private readonly IEventFacade _eventFacade;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly ICurrentUserManager _currentUserManager;
        private readonly ILogger _logger;

        public AuthorizationHandler(ILorbeRelAuthorizer authorizer,
            ICurrentUserManager currentUserManager,
            ILogger<AuthorizationHandler> logger,
            IEventFacade eventFacade,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
        {
            _authorizer = authorizer;
            _logger = logger;
            _eventFacade = eventFacade;
            _featureConfig = featureConfig;
            _currentUserManager = currentUserManager;
        }

        public async Task<bool> Execute(CancellationToken cancellationToken)
        {
            var isAuthorized = false;
            AuthorizationResult? result = null;
            // The feature flag is read once, so the whole run uses the same value even if the
            // options change meanwhile.
            var isNoNetBannerEnabled = _featureConfig.CurrentValue.IsLoginNoNetBannerEnabled;

            try
            {
                result = await _authorizer.TryAuthorize();
                // result is nullable so that the catch and finally blocks can tell when
                // TryAuthorize threw before it was assigned. Once assigned, it always holds a
                // value.
                isAuthorized = result.Value.Success;

                if (isAuthorized)
                {
                    _logger.LogInformation("Authorization was successful. result: {result}", result.Value.Response);

                    return true;
                }

                // A missing renewal token is the normal logged-out start, so no logout is
                // requested. The banner event is published only when the feature is on.
                if (result.Value.Response == AuthorizationResponse.NoRenewToken)
                {
                    _logger.LogInformation("Authorization failed. No renewal token was found. result: {result}", result.Value.Response);
                    if (isNoNetBannerEnabled)
                    {
                        _eventFacade.PublishAndForget(new AppInitializedWithLoggedOutUser(), cancellationToken);
                    }

                    return false;
                }

                // Any other unsuccessful response, including AlreadyLoggedOut, publishes
                // LogoutRequested.
                HandleAuthFailure(result, cancellationToken);

                return false;
            }
            catch (Exception exception)
            {
                // result may still be null here, in which case the log records an empty response.
                HandleAuthFailure(result, cancellationToken);

                _logger.LogError(exception, exception.Message);

                return false;
            }
            finally
            {
                if (isAuthorized == false)
                {
                    // This ensures that no user data is left in memory for non-authorized state
                    _currentUserManager.Clear();
                    // A null result passes this pattern, because null is neither listed response.
                    // Example: TryAuthorize throws, result stays null, and with the banner enabled
                    // polling starts with TokenValidationFailure. With NoRenewToken, no polling
                    // starts.
                    if (result?.Response is not (AuthorizationResponse.NoRenewToken or AuthorizationResponse.AlreadyLoggedOut) &&
                        isNoNetBannerEnabled)
                    {
                        _eventFacade.PublishAndForget(new InitiatePollingForNetworkConnection(NetworkPollingSource.TokenValidationFailure), cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the failed-response path and the exception path; the logout it publishes
        /// always carries TokenValidationFailure as its origin.
        /// </summary>
        private void HandleAuthFailure(AuthorizationResult? result, in CancellationToken ct)
        {
            _logger.LogInformation("Authorization failed. Response: {result}", result?.Response);
            _eventFacade.PublishAndForget(new LogoutRequested(LogoutOrigin.TokenValidationFailure), ct);
        }
    }
}
