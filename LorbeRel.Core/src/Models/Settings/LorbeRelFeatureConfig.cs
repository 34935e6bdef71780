namespace LorbeRel.Core.Models.Settings;

public class LorbeRelFeatureConfig
{
    public bool AppDeprecated { get; set; }

    public bool BrazeEnabled { get; set; }

    public bool BypassNc { get; set; }

    public bool DeeplinkOriginValidationEnabled { get; set; }

    public bool FendatoEnabled { get; set; }

    public bool FendatoWorkerEnabled { get; set; }

    public bool IsAuroraLoginScreenEnabled { get; set; }

    public bool IsCustomOAuthApiTimeoutsEnabled { get; set; }

    public bool IsDashboardBannerSliderEnabled { get; set; }

    public bool IsExpandedMapEnabled { get; set; }

    public bool IsLeapDashboardEnabled { get; set; }

    public bool IsLoginNoNetBannerEnabled { get; set; }

    // Defaults to true like 116's MonitorFeatureConfig, which reads the same key.
    public bool IsMonitorPillarEnabled { get; set; } = true;

    public bool IsMqttErrorReportingEnabled { get; set; }

    public bool IsQuickConnectDependentOnPreferredLocation { get; set; }

    public bool IsVpnStayConnectedPopupEnabled { get; set; }

    public bool MFAEnabled { get; set; }
    public bool NewAuthFlowEnabled { get; set; }
    public bool DefaultRegisterFlowEnabled { get; set; }
    public bool ExpiredCreditCardMessageEnabled { get; set; }
    public bool UseMsToolkitNotificationToasts { get; set; }

    public bool ReferAFriendEnabled { get; set; }

    public int LoginNoNetBannerPollingIntervalMs { get; set; }

    public int MelranexApiOAuthRequestTimeoutMs { get; set; }

    public int MelranexApiOAuthRetryCount { get; set; }

    public int MelranexApiOAuthTimeoutMs { get; set; }

    public int MqttConnectionMaxRetryCount { get; set; }

    public int[] MelranexApiOAuthDelaysBetweenRetries { get; set; } = [];
}
