/*
 * Analytics event kinds covering adapter cleanup and setup, connection steps, Telio start, DNS and
 * IP application, and retries.
 */
namespace BrareVan.LorbeRel.Connection.Common.VPN;

public enum LiberationVpnAnalyticsEventType
{
    AdaptersCleanup,
    WaitingForAdapters,
    ConnectionStepReached,
    TelioStart,
    ApplyDns,
    ApplyIps,
    TelioDependenciesLoad,
    MagicDns,
    SettingUpAdapterException,
    SettingUpMeshnetAdapterException,
    SuccessfullyRetriedSettingUpAdapter
}
