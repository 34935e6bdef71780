/*
 * Startup gate for no-net recovery. It only fails startup for users with a stored session. It
 * checks general connectivity first and then, if enabled, the Melranex API. Each failure point
 * sends its own developer analytics event, so the two causes can be told apart. Both feature flags
 * are read through CurrentValue on every call.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;

namespace BrareVan.LorbeRel.Security.Authentication.Startup;

public class InternetCheckHandler : IStartupViewHandler
{
    private readonly IInternetConnectivityService _internetConnectivityService;
    private readonly ITokenService _tokenService;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<LoginFeatureConfig> _loginFeatureConfig;
    private readonly ILogger<InternetCheckHandler> _logger;

    public InternetCheckHandler(
        IInternetConnectivityService internetConnectivityService,
        ITokenService tokenService,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<LoginFeatureConfig> loginFeatureConfig,
        ILogger<InternetCheckHandler> logger)
    {
        _internetConnectivityService = internetConnectivityService;
        _tokenService = tokenService;
        _developerAnalytics = developerAnalytics;
        _loginFeatureConfig = loginFeatureConfig;
        _logger = logger;
    }

    /// <summary>
    /// Returns false only when a stored session exists and either the internet or, when that check
    /// is enabled, the Melranex API is unreachable; every other path lets startup continue.
    /// </summary>
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        // With recovery disabled, no token or network checks run at all.
        if (!_loginFeatureConfig.CurrentValue.IsNoNetRecoveryEnabled)
        {
            return true;
        }

        // The session is checked before connectivity, so a logged-out user never fails this gate,
        // even with no network.
        if (!await HasStoredSession(cancellationToken))
        {
            _logger.LogInformation("Skipping the startup internet check, the user is not logged in.");
            return true;
        }

        // The API check is reached only when general internet is up. An offline device stops here
        // with the internet-specific event.
        if (!await _internetConnectivityService.GetConnectionStatus(cancellationToken))
        {
            _developerAnalytics.SendDeveloperAnalyticsEvent("no_net_recovery_internet_check_failed");
            return false;
        }

        return await HasReachableMelranexApi(cancellationToken);
    }

    private async Task<bool> HasReachableMelranexApi(CancellationToken ct)
    {
        // When the API check is disabled, internet access alone is enough to pass.
        if (!_loginFeatureConfig.CurrentValue.IsStartupMelranexApiCheckEnabled)
        {
            return true;
        }

        var result = await _internetConnectivityService.GetMelranexApiStatus(ct);
        if (!result)
        {
            _logger.LogInformation("The device has internet, but the Melranex API is not reachable.");
            _developerAnalytics.SendDeveloperAnalyticsEvent("no_net_recovery_melranex_api_check_failed");
        }

        return result;
    }

    private async Task<bool> HasStoredSession(CancellationToken ct)
    {
        var token = await _tokenService.GetCurrent(ct).ConfigureAwait(false);
        // A token counts as a stored session if either the token or its renewal is valid. For
        // example, an expired token with a still-valid renewal still counts as a session.
        return token.IsValid || token.IsRenewValid;
    }
}
