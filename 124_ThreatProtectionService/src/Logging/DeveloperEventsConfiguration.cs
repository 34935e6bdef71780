/*
 * Holds the minimum log level the developer-events logger forwards.
 */
using Microsoft.Extensions.Logging;

namespace ThreatProtectionService.Logging;

internal record struct DeveloperEventsConfiguration
{
    public required LogLevel LogLevelMin { get; set; }
}
