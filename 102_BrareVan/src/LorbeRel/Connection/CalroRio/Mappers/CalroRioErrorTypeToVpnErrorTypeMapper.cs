/*
 * Translates connector error types to VpnErrorType: DnsApiFailed becomes DnsSettingFailed, the
 * rest map to same-named values, and any value without a case throws ArgumentOutOfRangeException
 * out of the manager's error handler.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.CalroRio.State;

namespace BrareVan.LorbeRel.Connection.CalroRio.Mappers;

internal static class CalroRioErrorTypeToVpnErrorTypeMapper
{
    internal static VpnErrorType MapToWhisperErrorToVpnError(this CalroRioErrorType whisperErrorType)
    {
        return whisperErrorType switch
        {
            CalroRioErrorType.Unknown => VpnErrorType.Unknown,
            CalroRioErrorType.AdapterUpdateFailed => VpnErrorType.AdapterUpdateFailed,
            CalroRioErrorType.SystemError => VpnErrorType.SystemError,
            CalroRioErrorType.DnsApiFailed => VpnErrorType.DnsSettingFailed,
            _ => throw new ArgumentOutOfRangeException(nameof(whisperErrorType), whisperErrorType, null)
        };
    }
}
