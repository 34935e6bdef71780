/*
 * Runs a two-step OAuth login whose progress lives in one OAuthState instance. Starting a login
 * fetches a challenge, asks the authentication API to open an attempt, stores the attempt with
 * that challenge and returns the redirect URL. An exchange token must then be supplied through
 * SetExchangeToken. CanGetAccessToken reports whether the state is marked initiated and holds a
 * non-empty exchange token. GetCurrentAttemptAccessToken then trades the attempt, the challenge's
 * verifier and the exchange token for an access token, and clears the state on success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Melranex.Logging.Abstractions;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;
using BrareVan.LorbeRel.Security.OAuth.Models;
using LorbeRel.Core.Errors;

namespace BrareVan.LorbeRel.Security.OAuth
{
    internal class OAuthFlowHandlerV2 : IOAuthFlowHandlerV2, IRequireExchangeToken
    {
        private readonly IAuthenticationBareApiClientV2 _authenticationBareApiClient;
        private readonly IOAuthChallengeProvider _challengeProvider;
        /// <summary>
        /// Shared by every method here, so a handler tracks one attempt at a time: starting a new
        /// login calls Init on this same object.
        /// </summary>
        private readonly OAuthState _oAuthState = new OAuthState();

        public OAuthFlowHandlerV2(IAuthenticationBareApiClientV2 authenticationBareApiClient,
            IOAuthChallengeProvider challengeProvider)
        {
            _authenticationBareApiClient = authenticationBareApiClient;
            _challengeProvider = challengeProvider;
        }

        public void SetExchangeToken(string exchangeToken)
        {
            // Rejects only a repeat of the stored value; a different token replaces it. The
            // argument must be non-null, since Equals is called on it.
            if (exchangeToken.Equals(_oAuthState.ExchangeToken))
            {
                throw new InvalidOperationException("Exchange token with the same value already set");
            }

            _oAuthState.ExchangeToken = exchangeToken;
        }

        public bool CanGetAccessToken()
        {
            return _oAuthState.OAuthFlowInitiated && !string.IsNullOrEmpty(_oAuthState.ExchangeToken);
        }

        public async Task<OAuthLoginResponse> CreateNewLoginRequest(string preferredFlow, string redirectFlow,
            CancellationToken ct)
        {
            var loginFlow = await CreateNewLoginFlow(preferredFlow, redirectFlow, ct).ConfigureAwait(false);

            return new OAuthLoginResponse
            {
                Url = loginFlow,
            };
        }

        public async Task<AccessToken> GetCurrentAttemptAccessToken(CancellationToken ct)
        {
            // Checked before the exchange-token check in CheckCurrentOAuthAttempt, so a login that
            // was never started is reported first.
            if (!_oAuthState.OAuthFlowInitiated)
            {
                throw new InvalidOperationException("OAuth was not initiated");
            }

            return await CheckCurrentOAuthAttempt(ct).ConfigureAwait(false);
        }

        private async Task<string> CreateNewLoginFlow(string preferredFlow, string redirectFlow, CancellationToken ct)
        {
            // The challenge goes out with the start request and is kept in the state, so its
            // Verifier can be sent later when the token is requested.
            var oAuthChallenge = _challengeProvider.GetOAuthChallenge();

            var loginContract = await _authenticationBareApiClient.StartAuthenticateOAuth(preferredFlow, redirectFlow,
                oAuthChallenge.Challenge, ct).ConfigureAwait(false);

            if (loginContract == null)
            {
                throw new LorbeRelApiException("Unable to create oauth token");
            }

            // Stored only after a non-null contract, so a failed start leaves any earlier state
            // untouched.
            _oAuthState.Init(loginContract.Attempt, oAuthChallenge);

            return loginContract.RedirectUri;
        }

        private async Task<AccessToken> CheckCurrentOAuthAttempt(CancellationToken ct)
        {
            if (string.IsNullOrEmpty(_oAuthState.ExchangeToken))
            {
                throw new InvalidOperationException("Exchange Token not set");
            }

            var accessTokenResponse = await _authenticationBareApiClient.GetOAuthToken(_oAuthState.CurrentAttempt,
                _oAuthState.CurrentOAuthChallenge.Verifier, _oAuthState.ExchangeToken, ct).ConfigureAwait(false);

            if (accessTokenResponse == null)
            {
                throw new LorbeRelApiException("Unable to fetch oauth token");
            }

            // Reached only on success; if the call throws or returns null, the state is kept and a
            // retry reuses the same attempt and exchange token.
            _oAuthState.Clear();

            return accessTokenResponse;
        }
    }
}
