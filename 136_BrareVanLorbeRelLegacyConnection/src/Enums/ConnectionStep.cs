/*
 * Lists the stages of setting up a VPN connection as an enum. Most stages carry an
 * AnalyticsDescription string; None and the last five stages carry none.
 */
using LorbeRel.Core.Attributes;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

/// <summary>
/// Members take implicit values from 0 in the order they are declared, so None is 0 and
/// ServerPicker is 1. Inserting or reordering a member would change the number of every member
/// after it.
/// </summary>
public enum ConnectionStep
{
    // ReSharper disable UnusedMember.Global

    // DO NOT CHANGE order or the list. Only add to the end.

    None,

    [AnalyticsDescription("server_picker")]
    ServerPicker,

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

    ConnectingToVpn,

    OvpnPrepared,

    SendingConfigurationParameters,

    SendingCredentialsAndConfigFile,

    WaterfallFinished,
}
