/*
 * Maps Connected, Connecting and Disconnected to the same-named VpnState; any other value throws
 * ArgumentOutOfRangeException, which surfaces from the manager's state-change handler.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.CalroRio.State;

namespace BrareVan.LorbeRel.Connection.CalroRio.Mappers;

internal static class WhisperStateToVpnStateMapper
{
    internal static VpnState MapToVpnState(this WhisperState whisperState)
    {
        return whisperState switch
        {
            WhisperState.Connected => VpnState.Connected,
            WhisperState.Connecting => VpnState.Connecting,
            WhisperState.Disconnected => VpnState.Disconnected,
            _ => throw new ArgumentOutOfRangeException(nameof(whisperState), whisperState, null)
        };
    }
}
