/*
 * Relay server description received in relay events: its region, name and addresses, public key,
 * ports, weight and current connection state.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities
{
    public class TelioRelay
    {
        [JsonPropertyName("region_code")]
        public string RegionCode { get; set; } = string.Empty;

        [JsonPropertyName("name")]
        public string Name { get; set; } = string.Empty;

        [JsonPropertyName("hostname")]
        public string Hostname { get; set; } = string.Empty;

        [JsonPropertyName("ipv4")]
        public string Ipv4 { get; set; } = string.Empty;

        /// <summary>
        /// The ports are ushort, so a negative JSON value or one above 65535 makes deserialization
        /// throw.
        /// </summary>
        [JsonPropertyName("relay_port")]
        public ushort RelayPort { get; set; }

        [JsonPropertyName("stun_port")]
        public ushort StunPort { get; set; }

        [JsonPropertyName("stun_plaintext_port")]
        public ushort StunPlaintextPort { get; set; }

        [JsonPropertyName("public_key")]
        public string PublicKey { get; set; } = string.Empty;

        [JsonPropertyName("weight")]
        public int Weight { get; set; }

        [JsonPropertyName("use_plain_text")]
        public bool UsePlainText { get; set; }

        [JsonPropertyName("conn_state")]
        public string ConnState { get; set; } = string.Empty;

        [JsonPropertyName("used")]
        public bool Used { get; set; }
    }
}
