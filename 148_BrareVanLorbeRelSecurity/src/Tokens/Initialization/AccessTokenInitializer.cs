/*
 * Decides whether the stored token can be used or renewed and reports the outcome as an
 * AuthorizationResult. Both public methods read the current token from ITokenService; TryAuthorize
 * may stop early, while TryForceAuthorize always goes on to the shared renewal step.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

#nullable enable
namespace BrareVan.LorbeRel.Security.Tokens.Initialization
{
    internal class AccessTokenInitializer : IAccessTokenInitializer
    {
        private readonly ITokenService _tokenService;
        public AccessTokenInitializer(ITokenService tokenService)
        {
            _tokenService = tokenService;
        }

        /// <summary>
        /// A token that is still valid returns Success without any network call. Only an invalid
        /// token goes on to renewal.
        /// </summary>
        public async Task<AuthorizationResult> TryAuthorize(CancellationToken ct)
        {
            var token = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
            if (token.IsValid)
            {
                return new AuthorizationResult(AuthorizationResponse.Success);
            }

            return await TryRenew(token, ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Skips the IsValid check, so even a valid token is sent for renewal.
        /// </summary>
        public async Task<AuthorizationResult> TryForceAuthorize(CancellationToken ct)
        {
            var token = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
            return await TryRenew(token, ct).ConfigureAwait(false);
        }

        private async Task<AuthorizationResult> TryRenew(Contracts.Models.Token token, CancellationToken ct)
        {
            // Without a usable renew token the service is not called at all.
            if (!token.IsRenewValid)
            {
                return new AuthorizationResult(AuthorizationResponse.NoRenewToken);
            }

            // Any exception from renewal, cancellation included, becomes
            // AuthorizationProcessFailed; exceptions from GetCurrent are not caught and reach the
            // caller.
            try
            {
                return await _tokenService.TryRenew(token, ct).ConfigureAwait(false);
            }
            catch
            {
                return new AuthorizationResult(AuthorizationResponse.AuthorizationProcessFailed);
            }
        }
    }
}
