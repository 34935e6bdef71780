/*
 * Immutable record holding a single unsigned duration value, DurationMs.
 */
namespace BrareVan.LibTelio.Entities
{
    public record Backoff(ulong DurationMs);
}
