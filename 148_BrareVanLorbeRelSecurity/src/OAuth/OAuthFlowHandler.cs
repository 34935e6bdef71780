/*
 * Drives one OAuth login attempt over a private OAuthState. CreateNewLoginRequest sends a new
 * challenge to StartAuthenticate and stores the attempt with that challenge when an attempt id
 * comes back. SetExchangeToken supplies the exchange token, and GetCurrentAttemptAccessToken
 * trades attempt, verifier and exchange token for an access token. The state is cleared after each
 * token request, so every token needs a new login request and exchange token.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Authentication.Api;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.OAuth.Models;

namespace BrareVan.LorbeRel.Security.OAuth
{
    internal class OAuthFlowHandler : IOAuthFlowHandler, IRequireExchangeToken
    {
        private readonly IOAuthChallengeProvider _challengeProvider;
        private readonly IOAuthApiClient _oauthApiClient;
        private readonly ILogger<OAuthFlowHandler> _logger;
        private readonly OAuthState _oAuthState;

        public OAuthFlowHandler(
            IOAuthApiClient oauthApiClient,
            IOAuthChallengeProvider challengeProvider,
            ILogger<OAuthFlowHandler> logger)
        {
            _challengeProvider = challengeProvider;
            _oauthApiClient = oauthApiClient;
            _logger = logger;
            _oAuthState = new OAuthState();
        }

        /// <summary>
        /// OAuthState throws InvalidOperationException when this exact value is already stored;
        /// after Clear the same value is accepted again.
        /// </summary>
        public void SetExchangeToken(string exchangeToken)
        {
            _oAuthState.SetExchangeToken(exchangeToken);
        }

        /// <summary>
        /// Checks only the flag and the exchange token; Init sets attempt and challenge together
        /// with the flag, so this agrees with IsOAuthStateValid for states built here.
        /// </summary>
        public bool CanGetAccessToken() =>
            _oAuthState.OAuthFlowInitiated
            && !string.IsNullOrEmpty(_oAuthState.ExchangeToken);

        public async Task<OAuthLoginApiResponse> CreateNewLoginRequest(string preferredFlow, string redirectFlow)
        {
            var oAuthChallenge = _challengeProvider.GetOAuthChallenge();
            var apiResponse = await _oauthApiClient
                .StartAuthenticate(preferredFlow, redirectFlow, oAuthChallenge.Challenge)
                .ConfigureAwait(false);
            // Without an attempt id the state is left as it was and the new challenge is dropped;
            // Init never resets an exchange token set earlier.
            if (apiResponse.LoginContract?.Attempt != null)
            {
                _oAuthState.Init(
                    apiResponse.LoginContract.Attempt,
                    oAuthChallenge);
            }

            return apiResponse;
        }

        public async Task<OAuthTokenApiResponse> GetCurrentAttemptAccessToken()
        {
            OAuthTokenApiResponse apiResponse;
            if (_oAuthState.IsOAuthStateValid())
            {
                apiResponse = await _oauthApiClient
                    .GetToken(
                        _oAuthState.CurrentAttempt!,
                        _oAuthState.CurrentOAuthChallenge!.Verifier,
                        _oAuthState.ExchangeToken!)
                    .ConfigureAwait(false);
            }
            else
            {
                apiResponse = new OAuthTokenApiResponse()
                {
                    ErrorType = ErrorType.ValidationFailed,
                    StatusCode = HttpStatusCode.BadRequest,
                    AccessToken = null,
                    Success = false
                };

                // OAuthState.ToString masks quoted values before they reach the log.
                var msg = $"Oauth state not set: [{_oAuthState}]";
                _logger.LogErrorReport(new InvalidOperationException(msg), msg);
            }

            // Runs on success and on failure, so a repeat call without a new login gets the
            // ValidationFailed response; if GetToken throws, this line is not reached and the
            // state stays.
            _oAuthState.Clear();
            return apiResponse;
        }
    }
}
