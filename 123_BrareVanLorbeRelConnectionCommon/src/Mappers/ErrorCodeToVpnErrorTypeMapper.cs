/*
 * Extension method that converts a network-configuration ErrorCode into the VPN layer's
 * VpnErrorType. VPN_SUCCESS maps to Unknown rather than to a failure kind. Any code not listed
 * throws ArgumentOutOfRangeException, so each new ErrorCode value needs its own arm here.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;

namespace BrareVan.LorbeRel.Connection.Common.Mappers;

public static class ErrorCodeToVpnErrorTypeMapper
{
    /// <summary>
    /// Each arm maps one code to one value. For example, TELIO_REGISTRY_FAILURE becomes
    /// TelioRegistryFallback and TELIO_WMI_FAILURE becomes TelioWmiCall.
    /// </summary>
    public static VpnErrorType ToVpnErrorType(this ErrorCode errorCode)
        => errorCode switch
        {
            ErrorCode.VPN_SUCCESS => VpnErrorType.Unknown,
            ErrorCode.TELIO_COMMAND_LINE_FAILURE => VpnErrorType.TelioCommandLine,
            ErrorCode.TELIO_METHOD_CALL_FAILURE => VpnErrorType.TelioMethodCall,
            ErrorCode.TELIO_DLL_LOAD_FAILURE => VpnErrorType.TelioDllLoad,
            ErrorCode.TELIO_MAGIC_DNS_FAILURE => VpnErrorType.TelioMagicDns,
            ErrorCode.TELIO_CONNECT_FAILURE => VpnErrorType.TelioConnect,
            ErrorCode.TELIO_WMI_FAILURE => VpnErrorType.TelioWmiCall,
            ErrorCode.TELIO_REGISTRY_FAILURE => VpnErrorType.TelioRegistryFallback,
            ErrorCode.TELIO_DNS_CONFIG_FAILURE => VpnErrorType.TelioDnsSetupError,
            ErrorCode.TELIO_IP_CONFIG_FAILURE => VpnErrorType.TelioIpSetupError,
            _ => throw new ArgumentOutOfRangeException(nameof(errorCode), errorCode, null)
        };
}
