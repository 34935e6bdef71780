namespace LorbeRel.Core.Interfaces.Settings;

public interface IRemoteConfigSettingsManager
{
    Task<string> MFAUrl();

    Task<bool> TrustPassEnabled();

    Task<string> GetBillingAlertUrl();

    Task<string> GetCCDetailsWithReplaceValue();

    Task<string> GetSupportCenterLogInIssuesUrl();

    Task<string> GetSupportCenterCantSignUpUrl();

    Task<string> GetEnsSessionLimitLearnMoreUrl();

    Task<string> GetAdAndTrackerBlockerLearnMoreUrl();

    Task<string> GetAdAndTrackerBlockerTrackerBlockerLearnMoreUrl();

    Task<string> GetAdAndTrackerBlockerUrlCleanerLearnMoreUrl();

    Task<string> GetAdvancedBrowsingProtectionScamAndFraudAlertLearnMoreUrl();

    Task<string> GetCheckoutUcpUrl();

    Task<string> GetMySubscriptionUrl();

    Task<TimeSpan> GetExpiredCreditCardCheckInterval();
}
