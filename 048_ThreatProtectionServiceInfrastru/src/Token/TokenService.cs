/*
 * Renews an access token by asking the local app, with an optional fallback to a stored
 * credential, and reports each stage to logs and developer analytics. RenewAccessToken returns 0
 * after handing over a new token and -1 when none was found and a background retry has started. It
 * returns -2 when a forced renewal still gave the old token and -3 on an unexpected error. The
 * background retry runs apart from the caller: it waits longer before each of up to five attempts
 * and hands any token it gets to the fallback setter.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Liberation.CredentialManager.Credential;
using ThreatProtectionService.Core.Configuration;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Extensions;
using ThreatProtectionService.Infrastructure.Interfaces;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.ErrorDrain.Types;

namespace ThreatProtectionService.Infrastructure.Token;

public class TokenService : ITokenService
{
    /// <summary>
    /// Attempts 1 to 5 each wait first, and attempt 6 returns without querying.
    /// </summary>
    private const int MaxAttempts = 5;

    private const int InitialDelayMs = 5000;

    /// <summary>
    /// Sent as the analytics value on the PrineVan path, which has no status code of its own.
    /// </summary>
    private const int UnusedArbitraryValue = -1;

    private const double ExponentialBackOffFactor = 1.5;

    private readonly ILogger<TokenService> _logger;
    private readonly ITokenClient _tokenClient;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;
    private readonly ICredentialManagerWrapper _credentialManagerWrapper;

    private const string AppTokenQueryOutcomeMessage = "App access token query finished";

    public TokenService(IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig, ICredentialManagerWrapper credentialManagerWrapper, ITokenClient tokenClient, ILogger<TokenService> logger, IDeveloperAnalytics developerAnalytics)
    {
        _logger = logger;
        _tokenClient = tokenClient;
        _developerAnalytics = developerAnalytics;
        _featureConfig = featureConfig;
        _credentialManagerWrapper = credentialManagerWrapper;
    }

    /// <summary>
    /// statusCode only feeds analytics. callbackSetToken receives a token found at once, and
    /// fallbackSetToken receives one found by the background retry.
    /// </summary>
    public int RenewManglerAccessToken(int statusCode, string oldToken, Action<string> callbackSetToken, Action<string> fallbackSetToken)
    {
        return RenewAccessToken(statusCode, oldToken, callbackSetToken, fallbackSetToken);
    }

    /// <summary>
    /// The int result is cast to RenewTokenState unchanged, and the same setter serves both the
    /// immediate path and the background path.
    /// </summary>
    public RenewTokenState RenewPrineVanAccessToken(string oldToken, Action<string> setToken)
    {
        return (RenewTokenState)RenewAccessToken(UnusedArbitraryValue, oldToken, setToken, setToken);
    }

    private int RenewAccessToken(int arbitraryIntegerValue, string oldToken, Action<string> setToken, Action<string> fallbackSetToken)
    {
        try
        {
            var step = 1;
            _developerAnalytics.SendDeveloperAnalyticsEvent($"Renewing token flow triggered. Step:{step}", LogLevel.Information, arbitraryIntegerValue);

            var tokenFromApp = TryToGetTokenFromApplication(false);
            // The WCM fallback flag is read from the current options on each call, so a config
            // change applies to the next renewal.
            if (string.IsNullOrEmpty(tokenFromApp) && _featureConfig.CurrentValue.UseAccessTokenFromWcmEnabled)
            {
                step = 2;
                _developerAnalytics.SendDeveloperAnalyticsEvent($"Renewing token flow triggered. Step:{step}", LogLevel.Information, arbitraryIntegerValue);
                tokenFromApp = TryGetTokenFromWcm();
            }

            if (string.IsNullOrEmpty(tokenFromApp))
            {
                step = 3;
                _developerAnalytics.SendDeveloperAnalyticsEvent($"Renewing token flow triggered. Step:{step}", LogLevel.Information, arbitraryIntegerValue);
                return UnableToGetToken(fallbackSetToken);
            }

            // A token equal to oldToken gives the caller nothing new, so the app is asked again
            // with forceRenewal set.
            if (string.Equals(oldToken, tokenFromApp, StringComparison.Ordinal))
            {
                step = 4;
                var message = $"Old and new tokens are the same. Force renewal. Step: {step}";
                _logger.LogWarning(message);
                // From here on, the analytics value is the step number rather than the incoming
                // code.
                _developerAnalytics.SendDeveloperAnalyticsEvent(message, LogLevel.Information, step);

                tokenFromApp = TryToGetTokenFromApplication(true);
                if (string.IsNullOrEmpty(tokenFromApp))
                {
                    _developerAnalytics.SendDeveloperAnalyticsEvent($"Unable to get token after force renewal. Step: {step}", LogLevel.Information, step);
                    return UnableToGetToken(fallbackSetToken);
                }
            }

            // This can only be true after a forced renewal returned the same token again.
            // Otherwise the check above has already replaced the token or let it pass.
            if (string.Equals(oldToken, tokenFromApp, StringComparison.Ordinal))
            {
                var message = $"Old and new tokens are the same. Step: {step}";
                _logger.LogWarning(message);
                _developerAnalytics.SendDeveloperAnalyticsEvent(message, LogLevel.Information, step);

                return -2;
            }

            step = 5;
            var infoMessage = $"Token has been successfully renewed. Step: {step}";
            _logger.LogInformation(infoMessage);
            _developerAnalytics.SendDeveloperAnalyticsEvent(infoMessage, LogLevel.Information, step);

            setToken(tokenFromApp);
            return 0;
        }
        catch (Exception exception)
        {
            // Errors from the app query, WCM lookup, retry scheduling or the setter all end here.
            _logger.LogError(exception, "Unable to renew token");
            return -3;
        }
    }

    private string TryToGetTokenFromApplication(bool forceRenewal)
    {
        // Blocks the calling thread until the app answers. An empty or missing token is treated as
        // no token by the callers.
        var result = _tokenClient.GetAccessToken(forceRenewal, CancellationToken.None).GetAwaiter().GetResult();
        _developerAnalytics.SendDeveloperAnalyticsEvent(
            new Dictionary<string, object>
            {
                ["message"] = AppTokenQueryOutcomeMessage,
                ["level"] = LogLevel.Information,
                ["value"] = (int)result.Outcome,
                ["elapsedMs"] = (int)result.Elapsed.TotalMilliseconds,
                ["forceRenewal"] = forceRenewal,
            });
        LogAppTokenQueryOutcome(result, forceRenewal);

        return result.Token;
    }

    private string TryGetTokenFromWcm()
    {
        _logger.LogInformation("Fetching token from WCM.");
        var wcmAccessToken = GetWcmAccessToken();
        // A missing credential and a credential without a secret both give an empty string, which
        // the caller treats as no token.
        if (wcmAccessToken?.Secret == null)
        {
            _logger.LogError("Could not find access token in WCM.");
            return string.Empty;
        }

        _logger.LogInformation("Access token found in WCM.");
        return wcmAccessToken.Secret;
    }

    private Credential? GetWcmAccessToken()
    {
        return _credentialManagerWrapper.Get("LorbeRel/AccessToken");
    }

    private int UnableToGetToken(Action<string> setTokenFunc)
    {
#pragma warning disable CA2008
        // Started without being awaited, so the caller gets -1 at once while the retries go on in
        // the background.
        Task.Run(() =>
#pragma warning restore CA2008
        {
            return RenewTokenWithBackOff(setTokenFunc);
        }).SafeIgnore(false);
        return -1;
    }


    private async Task RenewTokenWithBackOff(Action<string> setToken)
    {
        await RenewTokenWithBackOff(setToken, 1, InitialDelayMs, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// The delay comes before every query and grows by 1.5 with truncation: 5000, 7500, 11250,
    /// 16875 and 25312 ms, about 66 s in all. The first non-empty token goes to setToken and ends
    /// the chain.
    /// </summary>
    private async Task RenewTokenWithBackOff(Action<string> setToken, int attempt, int delay, CancellationToken ct)
    {
        if (attempt > MaxAttempts)
        {
            _logger.LogWarning("Unable to get token, retry attempts exhausted");
            return;
        }

        // The only caller passes CancellationToken.None, so nothing cuts this wait short.
        await Task.Delay(delay, ct).ConfigureAwait(false);
        _logger.LogInformation("Attempting to renew token with exponential back-off, attempt: {attemptNum}", attempt);

        var result = await _tokenClient.GetAccessToken(false, ct).ConfigureAwait(false);
        LogAppTokenQueryOutcome(result, false);
        if (!string.IsNullOrEmpty(result.Token))
        {
            _logger.LogInformation("Token successfully acquired");
            setToken(result.Token);
        }
        else
        {
            _logger.LogWarning("Unable to get token, retrying");
            await RenewTokenWithBackOff(setToken, attempt + 1,
                (int)(delay * ExponentialBackOffFactor), ct).ConfigureAwait(false);
        }
    }

    private void LogAppTokenQueryOutcome(AppTokenQueryResult result, bool forceRenewal)
    {
        // Logs at three levels: information for a successful answer with a token, a warning when
        // no token came back and no failure was given, and otherwise an error report that wraps
        // the failure.
        var elapsedMs = (int)result.Elapsed.TotalMilliseconds;
        if (result.Outcome == AppTokenQueryOutcome.Success && !string.IsNullOrEmpty(result.Token))
        {
            _logger.LogInformation("App answered the access token query in {ElapsedMs} ms. Force renewal: {ForceRenewal}", elapsedMs, forceRenewal);
            return;
        }

        var message = $"App did not provide an access token. Outcome: {result.Outcome}, force renewal: {forceRenewal}";
        if (result.Failure is null)
        {
            _logger.LogWarning("{Message}, elapsed: {ElapsedMs} ms", message, elapsedMs);
            return;
        }

        _logger.LogErrorReport(
            new TokenException(message, result.Failure).StampStackTrace(),
            $"{message}, elapsed: {elapsedMs} ms");
    }
}
