/*
 * Path priority list with exactly one entry, udp-hole-punch when enabled and relay otherwise,
 * serialized under priority.
 */
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Entities.TelioFeatures
{
    public class TelioPathsFeature
    {
        [JsonPropertyName("priority")]
        public string[] Priorities { get; }

        public TelioPathsFeature(bool udpHolePunchEnabled) =>
            Priorities = udpHolePunchEnabled ?
                new[] { "udp-hole-punch" } :
                new[] { "relay" };
    }
}
