using BrareVan.AppHost.Logging.Services;
using Microsoft.Extensions.Logging;

namespace BrareVan.AppHost.Logging.Tests;

public class FileLoggingTests
{
    [Test]
    public void Logger_WritesEnabledMessagesToFileInNewFolder_AndDisposeWritesOutEveryQueuedLine()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "app.log");
        var provider = new DefaultLoggerProvider(new FileLogSink(path), LogLevel.Information);
        var logger = provider.CreateLogger<FileLoggingTests>();

        logger.LogDebug("hidden");
        logger.LogWarning(new IOException("disk"), "Failed {Step}", "save");
        Parallel.For(0, 200, i => logger.LogInformation("line {Number}", i));
        provider.Dispose();

        var lines = File.ReadAllLines(path);
        Assert.That(lines[0], Does.Match(@"^\d{4}-\d\d-\d\d [\d:.]+ WARNING BrareVan\.AppHost\.Logging\.Tests\.FileLoggingTests Failed save\|System\.IO\.IOException: disk"));
        Assert.That(lines.Count(line => line.Contains(" INFORMATION ")), Is.EqualTo(200));
        Assert.That(lines, Has.None.Contains("hidden"));
        Directory.Delete(Path.GetDirectoryName(path)!, true);
    }

    [Test]
    public void TypedLogger_ForACategoryAlreadyCreatedByName_IsReturned()
    {
        using var provider = new DefaultLoggerProvider(new FileLogSink(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "app.log")), LogLevel.Information);
        provider.CreateLogger(typeof(FileLoggingTests).FullName!);

        Assert.That(() => provider.CreateLogger<FileLoggingTests>(), Throws.Nothing);
    }
}
