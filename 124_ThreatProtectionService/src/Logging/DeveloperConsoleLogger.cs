/*
 * Holds the developer console line format and an AddConsoleLogger extension that returns the
 * logging builder it receives.
 */
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Events;

namespace ThreatProtectionService.Logging;

internal static class DeveloperConsoleLogger
{
    private const string OutputTemplate = "[{Timestamp:HH:mm:ss} {Level:u3}] [{SourceName}] {Message:lj}{NewLine}{Exception}";

    internal static ILoggingBuilder AddConsoleLogger(this ILoggingBuilder loggingBuilder)
    {
        return loggingBuilder;
    }
}
