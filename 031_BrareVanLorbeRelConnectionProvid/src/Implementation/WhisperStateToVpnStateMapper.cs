/*
 * Translates connection state in both directions between WhisperState enum values and
 * CalroRioState instances. Both overloads share the name MapToVpnState and are told apart by the
 * receiver type. Only Connected, Connecting and Disconnected have counterparts in each direction.
 */
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;
using BrareVan.CalroRio.State;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

internal static class WhisperStateToVpnStateMapper
{
    internal static CalroRioState MapToVpnState(this WhisperState whisperState)
    {
        // For example, WhisperState.Connecting returns the shared CalroRioState.Connecting
        // instance, while an undefined enum value falls to the default arm and throws.
        return whisperState switch
        {
            WhisperState.Connected => CalroRioState.Connected,
            WhisperState.Connecting => CalroRioState.Connecting,
            WhisperState.Disconnected => CalroRioState.Disconnected,
            _ => throw new ArgumentOutOfRangeException(nameof(whisperState), whisperState, null),
        };
    }

    /// <summary>
    /// Compared with ==, so a match depends on how CalroRioState defines equality. Init, AssignIp,
    /// Failed and Disconnecting all throw.
    /// </summary>
    internal static WhisperState MapToVpnState(this CalroRioState whisperState)
    {
        // A null state throws ArgumentNullException before any comparison is made.
        ArgumentNullException.ThrowIfNull(whisperState);

        if (whisperState == CalroRioState.Connected)
        {
            return WhisperState.Connected;
        }
        else if (whisperState == CalroRioState.Connecting)
        {
            return WhisperState.Connecting;
        }
        else if (whisperState == CalroRioState.Disconnected)
        {
            return WhisperState.Disconnected;
        }

        throw new ArgumentOutOfRangeException(nameof(whisperState), whisperState, null);
    }
}
