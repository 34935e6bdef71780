/*
 * Wraps access-token authorization and performs logout. The two authorize methods delegate to
 * IAccessTokenInitializer without cancellation. UnAuthorize first revokes the notification-center
 * token, then asks the logout API to delete the token. Only if that succeeds does it ask the API
 * to log the user out, and one 45-second timeout covers both API calls.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;
using BrareVan.LorbeRel.Security.Tokens.Initialization;
using LorbeRel.Core.Interfaces.NotificationCenter;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication
{
    internal class LorbeRelAuthorizer : ILorbeRelAuthorizer
    {
        /// <summary>
        /// Seconds, converted with TimeSpan.FromSeconds. The limit bounds both logout API calls
        /// together, not each one separately.
        /// </summary>
        private const int ApiLogoutCancellationTime = 45;

        private readonly IAccessTokenInitializer _accessTokenInitializer;
        private readonly ILogoutApiClient _logoutApiClient;
        private readonly ILogger<LorbeRelAuthorizer> _logger;
        private readonly INotificationCenterClient _notificationCenterClient;

        public LorbeRelAuthorizer(IAccessTokenInitializer accessTokenInitializer,
            ILogoutApiClient logoutApiClient,
            ILogger<LorbeRelAuthorizer> logger,
            INotificationCenterClient notificationCenterClient)
        {
            _logoutApiClient = logoutApiClient;
            _logger = logger;
            _accessTokenInitializer = accessTokenInitializer;
            _notificationCenterClient = notificationCenterClient;
        }

        public Task<AuthorizationResult> TryAuthorize()
        {
            return _accessTokenInitializer.TryAuthorize(CancellationToken.None);
        }

        public Task<AuthorizationResult> TryForceAuthorize()
        {
            return _accessTokenInitializer.TryForceAuthorize(CancellationToken.None);
        }

        public async Task UnAuthorize()
        {
            _logger.LogInformation($"Logging out of NA");

            // The notification-center revoke runs before the timeout source is created, so it is
            // not bounded by the 45-second limit.
            await _notificationCenterClient.TryRevokeToken().ConfigureAwait(false);

            var timeoutCancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(ApiLogoutCancellationTime));

            try
            {
                // If token deletion fails, the timer is cancelled and TryLogoutUser is skipped.
                if (!await _logoutApiClient.TryDeleteToken(timeoutCancellationTokenSource.Token).ConfigureAwait(false))
                {
                    await timeoutCancellationTokenSource.CancelAsync().ConfigureAwait(false);

                    return;
                }

                await _logoutApiClient.TryLogoutUser(timeoutCancellationTokenSource.Token).ConfigureAwait(false);
            }
            finally
            {
                // Disposing the source releases its internal timer on every path, including the
                // early return.
                timeoutCancellationTokenSource?.Dispose();
            }
        }
    }
}
