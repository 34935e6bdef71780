using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Settings;
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Application.Services.Settings;

/// <summary>
/// The remote configuration values the account, login and protection screens read, each under its
/// own name at the configuration root (where the remote configuration lands, as for RemoteConfigDto).
/// </summary>
public class RemoteConfigSettingsManager : IRemoteConfigSettingsManager, IBlockedDomainSettings
{
    private readonly IConfiguration _configuration;

    public RemoteConfigSettingsManager(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public Task<string> MFAUrl() => Value("MFAUrl");

    public Task<bool> TrustPassEnabled() => Task.FromResult(_configuration.GetValue<bool>("TrustPassEnabled"));

    public Task<string> GetBillingAlertUrl() => Value("BillingAlertUrl");

    public Task<string> GetCCDetailsWithReplaceValue() => Value("CCDetailsWithReplaceValue");

    public Task<string> GetSupportCenterLogInIssuesUrl() => Value("SupportCenterLogInIssuesUrl");

    public Task<string> GetSupportCenterCantSignUpUrl() => Value("SupportCenterCantSignUpUrl");

    public Task<string> GetEnsSessionLimitLearnMoreUrl() => Value("EnsSessionLimitLearnMoreUrl");

    public Task<string> GetAdAndTrackerBlockerLearnMoreUrl() => Value("AdAndTrackerBlockerLearnMoreUrl");

    public Task<string> GetAdAndTrackerBlockerTrackerBlockerLearnMoreUrl() => Value("AdAndTrackerBlockerTrackerBlockerLearnMoreUrl");

    public Task<string> GetAdAndTrackerBlockerUrlCleanerLearnMoreUrl() => Value("AdAndTrackerBlockerUrlCleanerLearnMoreUrl");

    public Task<string> GetAdvancedBrowsingProtectionScamAndFraudAlertLearnMoreUrl() => Value("AdvancedBrowsingProtectionScamAndFraudAlertLearnMoreUrl");

    public Task<string> GetCheckoutUcpUrl() => Value("CheckoutUcpUrl");

    public Task<string> GetMySubscriptionUrl() => Value("MySubscriptionUrl");

    /// <summary> Unset, the card is checked once a day. </summary>
    public Task<TimeSpan> GetExpiredCreditCardCheckInterval() =>
        Task.FromResult(_configuration.GetValue("ExpiredCreditCardCheckInterval", TimeSpan.FromDays(1)));

    /// <summary> The API domains that domain rotation skips, as the VPN service reads them. </summary>
    public Task<string[]> GetBlockedDomains() =>
        Task.FromResult(_configuration["BlockedEndpoints"].GetStringArray() ?? Consts.DefaultBlockedDomains);

    private Task<string> Value(string key) => Task.FromResult(_configuration[key] ?? string.Empty);
}
