/*
 * Immutable DERP settings, serialized as tcp_keepalive, derp_keepalive and enable_polling; the
 * constructor is the only way to set them, and it applies no range checks.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioDerpFeature
    {
        [JsonPropertyName("tcp_keepalive")]
        public int TcpKeepalive { get; }

        [JsonPropertyName("derp_keepalive")]
        public int DerpKeepalive { get; }

        [JsonPropertyName("enable_polling")]
        public bool EnablePolling { get; }

        public TelioDerpFeature(int tcpKeepalive, int derpKeepalive, bool enablePolling)
        {
            TcpKeepalive = tcpKeepalive;
            DerpKeepalive = derpKeepalive;
            EnablePolling = enablePolling;
        }
    }
}
