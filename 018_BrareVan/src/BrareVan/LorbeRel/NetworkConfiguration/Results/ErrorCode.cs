/*
 * Error categories shared by the network configuration results. NetworkManagement uses CommandLine
 * for failed processes and DnsSetupError for failed netsh DNS steps.
 */
namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

/// <summary>
/// No member has an explicit value, so each number follows declaration order. Inserting or
/// reordering members shifts every later value, which matters wherever codes are stored or compared
/// as integers.
/// </summary>
public enum ErrorCode
{
    /// <summary>
    /// As the first member, None is value 0 and the default. SetDnsWithFallbacks treats a netsh
    /// result with this code as success.
    /// </summary>
    None,

    CommandLine,

    TelioMethodCall,

    DllLoad,

    MagicDns,

    TelioConnect,

    WmiCall,

    RegistryFallback,

    DnsSetupError,

    IpSetupError,

    // members the connection folders (003, 123, 031) use
    Other,
    TelioCommandLine,
    TelioDllLoad,
    TelioMagicDns,
    TelioWmiCall,
    TelioRegistryFallback,
    TelioDnsSetupError,
    TelioIpSetupError,
    VPN_SUCCESS,
    TELIO_COMMAND_LINE_FAILURE,
    TELIO_METHOD_CALL_FAILURE,
    TELIO_DLL_LOAD_FAILURE,
    TELIO_MAGIC_DNS_FAILURE,
    TELIO_CONNECT_FAILURE,
    TELIO_WMI_FAILURE,
    TELIO_REGISTRY_FAILURE,
    TELIO_DNS_CONFIG_FAILURE,
    TELIO_IP_CONFIG_FAILURE,
    NewUserNameInvalid,
    NewPasswordInvalid,
    InvalidGenericUsername,
    InvalidGenericPassword,
    ConfigPathInvalid,
    ConfigDoesNotContainsServer,
    ConnectFailed,
    ConfigurationOperationFailed,
    WinTunDllDoesNotExist,
    WinTunDllCreationFailed,
    // members the telio, nat and provider folders (108, 113, 071, 041) use
    Ok, Success, Unknown, Exception, Invoke, Loading, ExecutionError, IOError, PathError, DLLNotFound, BinaryError,
    TelioError, TelioInvokeFailed, TelioBadMarkOrInterface, TelioAdapterNotFound, TelioAdapterCreationError, TelioAdapterIpAlreadyExists,
    AdapterNotFound, AdapterConfigurationFailure, NetworkAdapterError, NetworkInterfaceError, InternalWindowsError, DnsError,
    DnsConfigurationFailure, WritingIpAddress, WritingAddressToTable, AddingExitPeer, DriverInstallationFailed,
    DeviceNotExisting, DeviceIndexOutOfRange, GetSystemInfoResultFailed, LorbeRelNetworkSettingDNS, LorbeRelNetworkDeviceNotFound
}
