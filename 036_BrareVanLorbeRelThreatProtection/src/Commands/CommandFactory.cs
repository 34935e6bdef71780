/*
 * Builds async relay commands and wraps each one in decorators. Every public overload turns a
 * callback and an optional can-execute check into an AsyncRelayCommand<T>. The non-generic
 * overloads reuse the generic path with an ignored object parameter. Decorated then checks the
 * name and wraps the command first in SafeAsyncCommand, with a logger from the injected factory,
 * and then in LoggingAsyncCommand.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Commands;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.UI.Commands.Decorators;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Commands;

/// <summary>
/// Create and decorate commands based on chain of responsibility.
/// </summary>
internal class CommandFactory : ICommandFactory
{
    private readonly ILoggerFactory _loggerFactory;

    public CommandFactory(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    /// <summary>
    /// Adapts a parameterless callback to the generic path: the command parameter is typed object
    /// and discarded, and only the token reaches func.
    /// </summary>
    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func) =>
        Create<object>(name, (_, token) => func(token));

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T, CancellationToken, Task> func)
    {
        var commandToDecorate = CreateCommandToDecorate(func, null);
        return Decorated(commandToDecorate, name);
    }

    public IAsyncRelayCommand<T> Create<T>(string name, Func<T, CancellationToken, Task> func, Predicate<T> canExecute)
    {
        var commandToDecorate = CreateCommandToDecorate(func, canExecute);
        return Decorated(commandToDecorate, name);
    }

    /// <summary>
    /// Same adaptation as the first overload, and the predicate ignores its argument and just calls
    /// canExecute.
    /// </summary>
    public IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func, Func<bool> canExecute) =>
        Create<object>(name, (_, token) => func(token), _ => canExecute());

    /// <summary>
    /// Chooses the constructor by whether a predicate was given; with no predicate the toolkit
    /// command can always execute.
    /// </summary>
    private static AsyncRelayCommand<T> CreateCommandToDecorate<T>(Func<T, CancellationToken, Task> func, Predicate<T>? canExecute) =>
        (canExecute is null)
            ? new AsyncRelayCommand<T>(func)
            : new AsyncRelayCommand<T>(func, canExecute);

    private IAsyncRelayCommand<T> Decorated<T>(IAsyncRelayCommand<T> commandToDecorate, string name)
    {
        // A null or empty name throws ArgumentNullException before anything is wrapped.
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(nameof(name));
        }

        // SafeAsyncCommand wraps the raw command directly, and LoggingAsyncCommand wraps the
        // result, so LoggingAsyncCommand is the outermost layer callers receive.
        var safeAsyncCommand = new SafeAsyncCommand<T>(_loggerFactory.CreateLogger<SafeAsyncCommand<T>>(), commandToDecorate);

        return new LoggingAsyncCommand<T>(GetLoggingCommand(safeAsyncCommand, name));
    }

    /// <summary>
    /// Returns the command it is given, unchanged.
    /// </summary>
    private IAsyncRelayCommand<T> GetLoggingCommand<T>(IAsyncRelayCommand<T> command, string name) => command;
}
