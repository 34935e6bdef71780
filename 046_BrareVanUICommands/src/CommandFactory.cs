/*
 * Builds async relay commands from delegates and wraps each one in a fixed decorator chain. A call
 * enters the outer LoggingAsyncCommand. It then passes through a DebugLoggingAsyncCommand when the
 * config enables debug logging, and into a SafeAsyncCommand that catches and logs failures. Last
 * comes the toolkit's AsyncRelayCommand, which runs the delegate. The parameterless overloads
 * reuse the generic path with object as the type and ignore the argument.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.UI.Commands.Configuration;
using BrareVan.UI.Commands.Decorators;

namespace BrareVan.UI.Commands;

internal class CommandFactory : ICommandFactory
{
    private readonly ILoggerFactory _loggerFactory;
    private readonly CommandConfig _config;

    public CommandFactory(ILoggerFactory loggerFactory, CommandConfig config)
    {
        _loggerFactory = loggerFactory;
        _config = config;
    }

    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func)
    {
        return Create<object>(name, (_, token) => func(token));
    }

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T, CancellationToken, Task> func)
    {
        var command = CreateCommandToDecorate(func, canExecute: null);
        return Decorated(command, name);
    }

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T, CancellationToken, Task> func, Predicate<T> canExecute)
    {
        var command = CreateCommandToDecorate(func, canExecute);
        return Decorated(command, name);
    }

    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func, Func<bool> canExecute)
    {
        return Create<object>(name, (_, token) => func(token), _ => canExecute());
    }

    private static AsyncRelayCommand<T> CreateCommandToDecorate<T>(Func<T, CancellationToken, Task> func, Predicate<T>? canExecute)
    {
        if (canExecute != null)
        {
            return new AsyncRelayCommand<T>(func, canExecute);
        }
        return new AsyncRelayCommand<T>(func);
    }

    private IAsyncRelayCommand<T> Decorated<T>(IAsyncRelayCommand<T> commandToDecorate, string name)
    {
        // An empty name is rejected as well as null, even though the exception type only names
        // null.
        if (string.IsNullOrEmpty(name))
        {
            throw new System.ArgumentNullException(nameof(name));
        }

        // SafeAsyncCommand sits inside the debug logger, so a failing delegate has already been
        // caught when the debug finish message is written.
        var safeCommand = new SafeAsyncCommand<T>(_loggerFactory.CreateLogger<SafeAsyncCommand<T>>(), commandToDecorate);
        return new LoggingAsyncCommand<T>(GetLoggingCommand(safeCommand, name));
    }

    private IAsyncRelayCommand<T> GetLoggingCommand<T>(IAsyncRelayCommand<T> command, string name)
    {
        // When debug logging is off, the safe command is returned unchanged and goes straight
        // under LoggingAsyncCommand.
        if (!_config.DebugLogging)
        {
            return command;
        }
        return new DebugLoggingAsyncCommand<T>(name, _loggerFactory.CreateLogger<DebugLoggingAsyncCommand<T>>(), command);
    }
}
