/*
 * Record pairing an error message and code with a Microsoft.Extensions.Logging level.
 */
using Microsoft.Extensions.Logging;

namespace BrareVan.LibTelio.Entities
{
    public record TelioErrorEvent(
        LogLevel Level,
        string Message,
        string Code);
}
