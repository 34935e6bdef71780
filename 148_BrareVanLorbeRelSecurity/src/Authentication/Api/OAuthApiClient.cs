/*
 * Wraps the two OAuth endpoints of the users API as unauthorized form-encoded POST requests, run
 * through the shared HTTP request processor. StartAuthenticate sends the challenge, the preferred
 * and redirect flows, and a language code taken from app settings. GetToken sends the attempt id,
 * verifier and exchange token. Both methods copy the processor's data, error type, status code and
 * success flag into a response object.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Security.OAuth.Models;
using BrareVan.LorbeRel.Security.OAuth.Models.Contracts;
using LorbeRel.Core.Models.Settings;
using Contracts = BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;

namespace BrareVan.LorbeRel.Security.Authentication.Api;

internal class OAuthApiClient : IOAuthApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;
    private readonly ILogger<OAuthApiClient> _logger;
    /// <summary>
    /// Read through CurrentValue on each call, so a settings change reaches the next request
    /// without rebuilding this client.
    /// </summary>
    private readonly IOptionsMonitor<AppSettings> _options;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public OAuthApiClient(
        IHttpRequestProcessor httpRequestProcessor,
        ILogger<OAuthApiClient> logger,
        IOptionsMonitor<AppSettings> options,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _httpRequestProcessor = httpRequestProcessor;
        _logger = logger;
        _options = options;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Returns the login contract together with the outcome fields, so the caller checks Success,
    /// ErrorType and StatusCode instead of relying on this method to signal failure.
    /// </summary>
    public async Task<OAuthLoginApiResponse> StartAuthenticate(string preferredFlow, string redirectFlow, string challenge)
    {
        var requestCommand = HttpRequestCommandFactory.CreateUnauthorized("v1/users/oauth/login", HttpMethod.Post)
            .WithFormEncodedBody(o =>
            {
                o.AddParameter("challenge", challenge);
                o.AddParameter("preferred_flow", preferredFlow);
                o.AddParameter("redirect_flow", redirectFlow);
                o.AddParameter("language", GetLocalizationParameter());
            })
            .WithErrorResponse();

        // Only the login request checks this flag; the token request always keeps the processor's
        // default retry and timeout behaviour.
        if (_featureConfig.CurrentValue.IsCustomOAuthApiTimeoutsEnabled)
        {
            var delaysBetweenRetries = Array.ConvertAll(_featureConfig.CurrentValue.MelranexApiOAuthDelaysBetweenRetries, duration => TimeSpan.FromSeconds(duration));

            _logger.LogInformation(
                "Using custom OAuth API timeout. Number of retries [{MelranexApiOAuthRetryCount}] Domain request timeout [{MelranexApiOAuthRequestTimeoutMs}]ms API request timeout [{MelranexApiOAuthTimeoutMs}]ms Delays between retries {MelranexApiOAuthDelaysBetweenRetries}s",
                _featureConfig.CurrentValue.MelranexApiOAuthRetryCount,
                _featureConfig.CurrentValue.MelranexApiOAuthRequestTimeoutMs,
                _featureConfig.CurrentValue.MelranexApiOAuthTimeoutMs,
                _featureConfig.CurrentValue.MelranexApiOAuthDelaysBetweenRetries);

            // Configures the retry count and both timeouts from feature config, given in
            // milliseconds: a value of 5000 becomes a five-second TimeSpan.
            requestCommand
                .WithNumberOfRetries(_featureConfig.CurrentValue.MelranexApiOAuthRetryCount)
                .WithHttpRequestTimeout(TimeSpan.FromMilliseconds(_featureConfig.CurrentValue.MelranexApiOAuthRequestTimeoutMs))
                .WithTimeout(TimeSpan.FromMilliseconds(_featureConfig.CurrentValue.MelranexApiOAuthTimeoutMs));
        }

        var result = await _httpRequestProcessor.Execute<LoginContract>(requestCommand)
            .ConfigureAwait(false);

        return new OAuthLoginApiResponse
        {
            LoginContract = result.Data,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            Success = result.IsSuccess,
        };
    }

    /// <summary>
    /// Posts to the token endpoint and maps the AccessToken result into the same outcome fields as
    /// the login call.
    /// </summary>
    public async Task<OAuthTokenApiResponse> GetToken(string attemptId, string verifier, string exchangeToken)
    {
        var requestCommand = HttpRequestCommandFactory.CreateUnauthorized("v1/users/oauth/token", HttpMethod.Post)
            .WithFormEncodedBody(o =>
            {
                o.AddParameter("attempt", attemptId);
                o.AddParameter("verifier", verifier);
                o.AddParameter("exchange_token", exchangeToken);
            })
            .WithErrorResponse();

        var result = await _httpRequestProcessor.Execute<Security.Contracts.Models.Authentication.Contracts.AccessToken>(requestCommand)
            .ConfigureAwait(false);

        return new OAuthTokenApiResponse
        {
            AccessToken = result.Data,
            ErrorType = result.ErrorType,
            StatusCode = result.StatusCode,
            Success = result.IsSuccess,
        };
    }

    /// <summary>
    /// Keeps only the text before the first hyphen of the configured culture, so "en-US" yields
    /// "en" and a culture without a hyphen, such as "de", is returned unchanged.
    /// </summary>
    private string GetLocalizationParameter()
    {
        return _options.CurrentValue.LocalizationCulture
            .Split('-')
            .FirstOrDefault() ?? "en";
    }
}
