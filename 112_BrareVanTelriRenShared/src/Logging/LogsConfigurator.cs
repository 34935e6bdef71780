using System.IO;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;

namespace BrareVan.TelriRen.Shared.Logging;

/// <summary>
/// The installer logs Information and above to TelriRen.log in the temp folder.
/// </summary>
public static class LogsConfigurator
{
    public static string LogPath { get; } = Path.Combine(Path.GetTempPath(), "TelriRen.log");

    public static void AddLogging(IServiceCollection collection) =>
        collection.AddLogging(builder => builder.SetMinimumLevel(LogLevel.Information).AddSerilog(CreateFileLogger(LogPath), dispose: true));

    internal static Serilog.ILogger CreateFileLogger(string path) =>
        new LoggerConfiguration().MinimumLevel.Information().WriteTo.File(path, shared: true).CreateLogger();
}
