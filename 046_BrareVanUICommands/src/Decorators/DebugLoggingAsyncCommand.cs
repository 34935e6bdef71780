/*
 * Wraps a command with debug-level start and finish messages that carry its name and the elapsed
 * milliseconds. Both messages sit inside a logging scope built fresh for each execution.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;

namespace BrareVan.UI.Commands.Decorators;

internal sealed partial class DebugLoggingAsyncCommand<T> : BaseAsyncCommand<T>
{
    private readonly string _name;
    private readonly ILogger<DebugLoggingAsyncCommand<T>> _logger;

    public DebugLoggingAsyncCommand(string name, ILogger<DebugLoggingAsyncCommand<T>> logger, IAsyncRelayCommand<T> decoratedCommand)
        : base(decoratedCommand)
    {
        _name = name;
        _logger = logger;
    }

    public override async Task ExecuteAsync(T? parameter)
    {
        // Each run gets a new GUID execution id plus its UTC start time and raw argument, so
        // repeated or overlapping runs can be told apart within the scope.
        var scopeContext = new Dictionary<string, object>()
        {
            { "UiCommand.Name", _name },
            { "UiCommand.ExecutionId", Guid.NewGuid().ToString() },
            { "UiCommand.Started", DateTimeOffset.UtcNow },
            { "UiCommand.Argument", parameter! }
        };

        using (_logger.BeginScope(scopeContext))
        {
            LogExecutingCommandCmd(_name);
            var st = Stopwatch.StartNew();
            // If the inner command throws, the exception leaves the scope and the finish message
            // is not written.
            await DecoratedCommand.ExecuteAsync(parameter);
            st.Stop();
            LogFinishedExecutingCmdTookTimeMs(_name, st.ElapsedMilliseconds);
        }
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Executing command {cmd}")]
    private partial void LogExecutingCommandCmd(string cmd);
    [LoggerMessage(Level = LogLevel.Debug, Message = "Finished executing {cmd}, took {time}ms")]
    private partial void LogFinishedExecutingCmdTookTimeMs(string cmd, long time);
}
