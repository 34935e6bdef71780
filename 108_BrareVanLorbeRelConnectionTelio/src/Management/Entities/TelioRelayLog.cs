/*
 * Relay record with hostname, connection state and weight. The strings default to empty, and
 * ToString returns the record's JSON form.
 */
using System.Text.Json;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    public class TelioRelayLog
    {
        public string Hostname { get; set; } = string.Empty;
        public string ConnState { get; set; } = string.Empty;
        public int Weight { get; set; }

        public override string ToString() => JsonSerializer.Serialize(this);
    }
}
