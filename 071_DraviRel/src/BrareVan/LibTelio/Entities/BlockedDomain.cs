/*
 * Immutable record describing one blocked domain: name, timestamp and category.
 */
namespace BrareVan.LibTelio.Entities
{
    public record BlockedDomain(
        string DomainName,
        ulong Timestamp,
        string Category);
}
