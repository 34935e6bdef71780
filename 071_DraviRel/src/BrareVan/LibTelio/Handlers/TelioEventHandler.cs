/*
 * Receives uniffi.telio event callbacks and turns them into public event records for the host.
 * Each payload is first logged at Debug through OnLogAction. Node, Relay and Error variants are
 * then converted and passed to their matching action. A payload matching none of them is only
 * logged. Every action property starts as a no-op lambda, so events arriving before a handler is
 * assigned are dropped.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Extensions.Logging;
using BrareVan.LibTelio.Entities;
using uniffi.telio;
using TelioLogLevel = BrareVan.LibTelio.Entities.TelioLogLevel;

namespace BrareVan.LibTelio.Handlers
{
    internal class TelioEventHandler : TelioEventCb
    {
        /// <summary>
        /// Receives the Debug trace of every payload, in addition to any typed action.
        /// </summary>
        public Action<TelioLogLevel, string> OnLogAction { get; set; } = (TelioLogLevel _, string _2) => { };
        public Action<TelioNodeEvent> OnEventAction { get; set; } = (TelioNodeEvent _) => { };
        public Action<TelioRelayEvent> OnRelayAction { get; set; } = (TelioRelayEvent _) => { };
        public Action<TelioErrorEvent> OnErrorAction { get; set; } = (TelioErrorEvent _) => { };

        public void Event(uniffi.telio.Event payload)
        {
            // Runs before the type checks, so every payload is logged, including variants with no
            // handler.
            OnLogAction.Invoke(TelioLogLevel.Debug, $"OnEvent: {payload}");

            if (payload is uniffi.telio.Event.Node nodeEvent)
            {
                // State is stringified and lowercased, while path and linkState are stringified
                // without lowercasing. Null endpoint, hostname and nickname become empty strings,
                // so consumers never see null there. A null vpnConnectionError stays null.
                TelioNodeEvent telioNodeEvent = new TelioNodeEvent(
                    nodeEvent.body.publicKey,
                    nodeEvent.body.state.ToString().ToLower(),
                    nodeEvent.body.isExit,
                    nodeEvent.body.isVpn,
                    nodeEvent.body.identifier,
                    nodeEvent.body.allowedIps.ToArray(),
                    nodeEvent.body.endpoint ?? string.Empty,
                    nodeEvent.body.hostname ?? string.Empty,
                    nodeEvent.body.path.ToString(),
                    nodeEvent.body.allowIncomingConnections,
                    nodeEvent.body.allowPeerSendFiles,
                    nodeEvent.body.linkState.ToString(),
                    nodeEvent.body.nickname ?? string.Empty,
                    nodeEvent.body.ipAddresses.ToArray(),
                    ToTelioVpnConnectionError(nodeEvent.body.vpnConnectionError));
                OnEventAction.Invoke(telioNodeEvent);
            }

            if (payload is uniffi.telio.Event.Relay relayEvent)
            {
                // Connection state is lowercased like node state. Weight is cast to int for the
                // public record.
                TelioRelayEvent telioRelayEvent = new TelioRelayEvent(
                    relayEvent.body.regionCode,
                    relayEvent.body.name,
                    relayEvent.body.hostname,
                    relayEvent.body.ipv4,
                    relayEvent.body.relayPort,
                    relayEvent.body.stunPort,
                    relayEvent.body.stunPlaintextPort,
                    relayEvent.body.publicKey,
                    (int)relayEvent.body.weight,
                    relayEvent.body.connState.ToString().ToLower(),
                    relayEvent.body.usePlainText);
                OnRelayAction(telioRelayEvent);
            }

            if (payload is uniffi.telio.Event.Error errorEvent)
            {
                // The error code enum becomes its name string. The uniffi level is mapped onto a
                // Microsoft LogLevel.
                TelioErrorEvent telioErrorEvent = new TelioErrorEvent(
                    ToMicrosoftLogLevel(errorEvent.body.level),
                    errorEvent.body.msg,
                    errorEvent.body.code.ToString());
                OnErrorAction(telioErrorEvent);
            }
        }

        private static LogLevel ToMicrosoftLogLevel(ErrorLevel level)
        {
            // Severe maps to Error, not Critical. Notice and any unlisted level both fall back to
            // Information.
            return level switch
            {
                ErrorLevel.Critical => LogLevel.Critical,
                ErrorLevel.Severe => LogLevel.Error,
                ErrorLevel.Warning => LogLevel.Warning,
                ErrorLevel.Notice => LogLevel.Information,
                _ => LogLevel.Information,
            };
        }

        /// <summary>
        /// Null passes through as null, so node events without a VPN error keep no value. Any
        /// unlisted variant maps to Unknown.
        /// </summary>
        private static TelioVpnConnectionError? ToTelioVpnConnectionError(VpnConnectionError? level)
        {
            if (level == null)
            {
                return null;
            }

            return level switch
            {
                VpnConnectionError.Unknown => TelioVpnConnectionError.Unknown,
                VpnConnectionError.ConnectionLimitReached => TelioVpnConnectionError.ConnectionLimitReached,
                VpnConnectionError.ServerMaintenance => TelioVpnConnectionError.ServerMaintenance,
                VpnConnectionError.Unauthenticated => TelioVpnConnectionError.Unauthenticated,
                VpnConnectionError.Superseded => TelioVpnConnectionError.Superseded,
                _ => TelioVpnConnectionError.Unknown,
            };
        }
    }
}
