/*
 * Names each step of setting up a VPN connection and gives each step a label as its analytics
 * description.
 */
using LorbeRel.Core.Attributes;

namespace BrareVan.LorbeRel.Connection.Contracts.Enums;

public enum ConnectionStep
{
    /// <summary>
    /// None is the enum's zero value, so a default or unset step reads as None; it is the only
    /// member without an analytics description.
    /// </summary>
    None,

    [AnalyticsDescription("server_picker")]
    ServerPicker,

    /// <summary>
    /// The member is named for inter-process communication, but its label speaks of app-service
    /// communication, and only the label is recorded by the attribute.
    /// </summary>
    [AnalyticsDescription("app_service_communication")]
    InterProcessCommunication,

    [AnalyticsDescription("configuration_building")]
    ConfigurationBuild,

    [AnalyticsDescription("connection_cleanup")]
    Cleanup,

    [AnalyticsDescription("openvpn_process_setup")]
    OpenVpnSetup,

    [AnalyticsDescription("openvpn_connection")]
    OpenVpnConnection,

    [AnalyticsDescription("valsalia_remove_adapter")]
    ValsaLiaRemoveExistingAdapter,

    [AnalyticsDescription("valsalia_adapter_setup_go")]
    ValsaLiaSetupWireGuardGo,

    [AnalyticsDescription("valsalia_adapter_setup_nt")]
    ValsaLiaSetupWireGuardNt,

    [AnalyticsDescription("valsalia_adapter_configuration")]
    ValsaLiaAdapterConfig,

    [AnalyticsDescription("valsalia_connection_initiation")]
    ValsaLiaConnectionInit,

    [AnalyticsDescription("valsalia_connection")]
    ValsaLiaConnection,
}
