using BrareVan.Infrastructure.Logging.Extensions.Tracing;
using BrareVan.UI.Commands.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.UI.Commands.Tests;

public class CommandFactoryTests
{
    private sealed class Collect : ILoggerProvider, ILogger
    {
        public readonly List<string> Lines = new();
        public ILogger CreateLogger(string categoryName) => this;
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            => Lines.Add($"{logLevel}:{formatter(state, exception)}");
        public void Dispose() { }
    }

    private static (ICommandFactory, Collect) Factory()
    {
        var logs = new Collect();
        var provider = new ServiceCollection().AddLogging(b => b.AddProvider(logs)).AddCommandFactory(c => c.DebugLogging = true).BuildServiceProvider();
        return (provider.GetRequiredService<ICommandFactory>(), logs);
    }

    [Test]
    public async Task Command_RunsWithTraceId_AndLogsAndSwallowsFailures()
    {
        var (factory, logs) = Factory();
        string? traceId = null;
        var ok = factory.Create("ok", _ => { traceId = LoggingTraceIdContext.Id; return Task.CompletedTask; });
        var failing = factory.Create("fail", _ => throw new InvalidOperationException());
        var cancelled = factory.Create("cancel", _ => throw new OperationCanceledException());

        await ok.ExecuteAsync(null);
        Assert.DoesNotThrowAsync(() => failing.ExecuteAsync(null));
        Assert.DoesNotThrowAsync(() => cancelled.ExecuteAsync(null));

        Assert.That(traceId, Is.Not.Empty);
        Assert.That(logs.Lines, Does.Contain("Error:Error executing command").And.Contain("Information:Cancelled"));
    }

    [Test]
    public void Create_RejectsEmptyName_AndHonoursCanExecute()
    {
        var (factory, _) = Factory();

        Assert.Throws<ArgumentNullException>(() => factory.Create("", _ => Task.CompletedTask));
        Assert.That(factory.Create("c", _ => Task.CompletedTask, () => false).CanExecute(null), Is.False);
    }
}
