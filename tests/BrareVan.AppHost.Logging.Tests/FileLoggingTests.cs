using BrareVan.AppHost.Logging.Services;
using Microsoft.Extensions.Logging;

namespace BrareVan.AppHost.Logging.Tests;

public class FileLoggingTests
{
    [Test]
    public async Task Logger_WritesEnabledMessagesToFileInNewFolder()
    {
        var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "app.log");
        using var provider = new DefaultLoggerProvider(new FileLogSink(path), LogLevel.Information);
        var logger = provider.CreateLogger<FileLoggingTests>();

        logger.LogDebug("hidden");
        logger.LogWarning(new IOException("disk"), "Failed {Step}", "save");

        string text = "";
        for (var i = 0; i < 100 && !text.Contains("disk"); i++)
        {
            await Task.Delay(20);
            text = File.Exists(path) ? File.ReadAllText(path) : "";
        }
        Assert.That(text, Does.Match(@"^\d{4}-\d\d-\d\d [\d:.]+ WARNING BrareVan\.AppHost\.Logging\.Tests\.FileLoggingTests Failed save\|System\.IO\.IOException: disk"));
        Assert.That(text, Does.Not.Contain("hidden"));
        Directory.Delete(Path.GetDirectoryName(path)!, true);
    }
}
