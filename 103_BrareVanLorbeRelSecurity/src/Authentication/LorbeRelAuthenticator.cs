/*
 * Signs the user out through the logout API client, then clears the stored token info. Token
 * deletion and user logout run one after the other, and the second runs even when the first fails.
 * Failures are only logged, never thrown, and token removal runs in either case.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Contracts.Authentication;

namespace BrareVan.LorbeRel.Security.Authentication
{
    internal partial class LorbeRelAuthenticator : ILorbeRelAuthenticator
    {
        private readonly ILogoutApiClient _logoutApiClient;
        private readonly ILogger<LorbeRelAuthenticator> _logger;
        private readonly IUserTokenProvider _userTokenProvider;

        public LorbeRelAuthenticator(
            ILogoutApiClient logoutApiClient,
            IUserTokenProvider userTokenProvider,
            ILogger<LorbeRelAuthenticator> logger)
        {
            _logoutApiClient = logoutApiClient;
            _userTokenProvider = userTokenProvider;
            _logger = logger;
        }

        public async Task UnAuthenticate()
        {
            _logger.LogInformation("Logging out of NA");
            var isDeleteTokenSuccess = await _logoutApiClient.TryDeleteToken().ConfigureAwait(false);
            var isLogoutUserSuccess = await _logoutApiClient.TryLogoutUser().ConfigureAwait(false);

            if (!isDeleteTokenSuccess || !isLogoutUserSuccess)
            {
                // Both flags go into one log entry; for example, false and true shows that only
                // token deletion failed.
                _logger.LogError("Failed to unauthenticate user from API. Delete token status: {deleteTokenStatus}. Logout user status: {logoutUserStatus}", isDeleteTokenSuccess, isLogoutUserSuccess);
            }

            await _userTokenProvider.RemoveTokenInfoAsync().ConfigureAwait(false);
        }
    }
}
