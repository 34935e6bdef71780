/*
 * Log record of a node event: state, exit and VPN flags, allowed IPs, endpoint, path and link
 * state. Every member except the two flags is nullable, and ToString yields JSON.
 */
using System.Text.Json;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Entities
{
    internal class TelioNodeLog
    {
        public string? State { get; set; }
        public bool IsExit { get; set; }
        public bool IsVpn { get; set; }
        public string[]? AllowedIps { get; set; }
        public string? Endpoint { get; set; }
        public string? Path { get; set; }
        public string? LinkState { get; set; }
        public override string ToString() => JsonSerializer.Serialize(this);
    }
}
