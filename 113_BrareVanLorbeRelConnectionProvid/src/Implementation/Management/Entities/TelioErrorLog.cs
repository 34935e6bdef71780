/*
 * Holds one logged error as a level, code and message, defaulting to LogLevel.None and empty
 * strings.
 */
using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management.Entities;

public class TelioErrorLog
{
    public LogLevel Level { get; set; } = LogLevel.None;

    public string Code { get; set; } = string.Empty;

    public string Message { get; set; } = string.Empty;
}
