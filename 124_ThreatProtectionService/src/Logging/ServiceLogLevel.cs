using Microsoft.Extensions.Logging;

namespace ThreatProtectionService;

/// <summary>
/// The service log level named in the feature config ("Debug", "warning", ...); none or an unknown name
/// is Information.
/// </summary>
internal static class ServiceLogLevel
{
    public static LogLevel Parse(string? value) =>
        Enum.TryParse(value, ignoreCase: true, out LogLevel level) && Enum.IsDefined(level) ? level : LogLevel.Information;
}
