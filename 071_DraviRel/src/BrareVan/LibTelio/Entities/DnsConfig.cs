/*
 * Immutable record holding the configured DNS server strings as an array.
 */
namespace BrareVan.LibTelio.Entities
{
    public record DnsConfig(string[] DnsServers);
}
