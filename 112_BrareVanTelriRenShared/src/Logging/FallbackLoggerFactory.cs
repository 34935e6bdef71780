using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;

namespace BrareVan.TelriRen.Shared.Logging.FallBackLoggerFactory;

/// <summary>
/// A logger that writes to the given file, for use before the container exists or when building it failed.
/// </summary>
public static class FallbackLoggerFactory
{
    public static ILogger<T> Create<T>(string path) =>
        new SerilogLoggerFactory(LogsConfigurator.CreateFileLogger(path), dispose: true).CreateLogger<T>();
}
