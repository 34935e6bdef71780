/*
 * Converts the shared ErrorCode enum into the VPN layer's VpnErrorType, one arm per member.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Mappers;

public static class ErrorCodeToVpnErrorTypeMapper
{
    public static VpnErrorType ToVpnErrorType(this ErrorCode errorCode)
    {
        // Other maps to Unknown. Any value without an arm throws ArgumentOutOfRangeException
        // carrying that value, so a new ErrorCode member needs a matching arm here.
        return errorCode switch
        {
            ErrorCode.Other => VpnErrorType.Unknown,
            ErrorCode.TelioCommandLine => VpnErrorType.TelioCommandLine,
            ErrorCode.TelioMethodCall => VpnErrorType.TelioMethodCall,
            ErrorCode.TelioDllLoad => VpnErrorType.TelioDllLoad,
            ErrorCode.TelioMagicDns => VpnErrorType.TelioMagicDns,
            ErrorCode.TelioConnect => VpnErrorType.TelioConnect,
            ErrorCode.TelioWmiCall => VpnErrorType.TelioWmiCall,
            ErrorCode.TelioRegistryFallback => VpnErrorType.TelioRegistryFallback,
            ErrorCode.TelioDnsSetupError => VpnErrorType.TelioDnsSetupError,
            ErrorCode.TelioIpSetupError => VpnErrorType.TelioIpSetupError,
            _ => throw new ArgumentOutOfRangeException(nameof(errorCode), errorCode, null)
        };
    }
}
