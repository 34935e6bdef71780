namespace BrareVan.LorbeRel.Vpn.Notifications.Translations;

/// <summary>
/// Resource keys of the VPN toasts; the member name is the key.
/// </summary>
public enum NotificationsTranslationKeys
{
    NotificationCloseButtonAltText,
    DedicatedServerActivatingHeading,
    DedicatedServerActivatingText,
    DedicatedServerCouldNotConnectHeading,
    DedicatedServerCouldNotConnectText,
    DedicatedServerTooManyConnectionsHeading,
    DedicatedServerTooManyConnectionsText,
    DedicatedServerContactSupport,
    DedicatedServerManageServers,
    SessionLimitReachedHeading,
    SessionLimitReachedText,
    SessionLimitLearnMore,
    TrustedWifiHeading,
    TrustedWifiText,
    ConnectionRetryText,
}
