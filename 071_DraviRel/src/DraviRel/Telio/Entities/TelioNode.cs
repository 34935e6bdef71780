/*
 * Peer node state as reported in node events, mapped from snake_case JSON fields. Strings default
 * to empty and AllowedIps to an empty array, so absent fields leave no nulls; LinkState alone
 * stays null when link_state is missing.
 */
using System;
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities
{
    public class TelioNode
    {
        [JsonPropertyName("public_key")]
        public string PublicKey { get; set; } = string.Empty;

        [JsonPropertyName("state")]
        public string State { get; set; } = string.Empty;

        [JsonPropertyName("is_exit")]
        public bool IsExit { get; set; }

        [JsonPropertyName("is_vpn")]
        public bool IsVpn { get; set; }

        [JsonPropertyName("identifier")]
        public string Identifier { get; set; } = string.Empty;

        [JsonPropertyName("allow_incoming_connections")]
        public bool AllowedIncomingConnections { get; set; }

        [JsonPropertyName("allow_peer_send_files")]
        public bool AllowedPeerSendFiles { get; set; }

        [JsonPropertyName("link_state")]
        public string? LinkState { get; set; }

        /// <summary>
        /// The default is a shared empty array; a deserialized value replaces it rather than
        /// filling it.
        /// </summary>
        [JsonPropertyName("allowed_ips")]
        public string[] AllowedIps { get; set; } = Array.Empty<string>();

        [JsonPropertyName("endpoint")]
        public string Endpoint { get; set; } = string.Empty;

        [JsonPropertyName("hostname")]
        public string Hostname { get; set; } = string.Empty;

        [JsonPropertyName("path")]
        public string Path { get; set; } = string.Empty;
    }
}
