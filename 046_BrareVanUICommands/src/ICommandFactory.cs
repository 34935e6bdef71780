using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.UI.Commands;

/// <summary>
/// Every command from this factory catches and logs its own failures and cancellation, so awaiting
/// it never throws.
/// </summary>
public interface ICommandFactory
{
    /// <summary>
    /// Creates a new instance of <see cref="IAsyncRelayCommand"/> wrapping the specified
    /// asynchronous method and with support for cancellation.
    /// The return value of the method will be provided when awaiting the result of the command.
    /// An asynchronous command always supports cancellation support and will use its
    /// own internal <see cref="System.Threading.CancellationTokenSource"/> to provide this capability.
    /// </summary>
    /// <param name="name">Name of the command that will be logged if logging is enabled</param>
    /// <param name="func">The command logic to invoke.</param>
    IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func);

    /// <summary>
    /// Creates a new instance of <see cref="IAsyncRelayCommand"/> wrapping the specified
    /// asynchronous method and with support for cancellation.
    /// The return value of the method will be provided when awaiting the result of the command.
    /// An asynchronous command always supports cancellation support and will use its
    /// own internal <see cref="System.Threading.CancellationTokenSource"/> to provide this capability.
    /// </summary>
    /// <param name="name">Name of the command that will be logged if logging is enabled</param>
    /// <param name="func">The command logic to invoke.</param>
    /// <param name="canExecute">The execution status logic.</param>
    IAsyncRelayCommand Create(string name, Func<CancellationToken, Task> func, Func<bool> canExecute);

    /// <summary>
    /// Creates a new instance of <see cref="IAsyncRelayCommand{T}"/> wrapping the specified
    /// asynchronous method and with support for cancellation.
    /// The return value of the method will be provided when awaiting the result of the command.
    /// An asynchronous command always supports cancellation support and will use its
    /// own internal <see cref="System.Threading.CancellationTokenSource"/> to provide this capability.
    /// </summary>
    /// <typeparam name="T">The input type to use for the command.</typeparam>
    /// <param name="name">Name of the command that will be logged if logging is enabled</param>
    /// <param name="func">The command logic to invoke.</param>
    IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func);

    /// <summary>
    /// Creates a new instance of <see cref="IAsyncRelayCommand{T}"/> wrapping the specified
    /// asynchronous method and with support for cancellation.
    /// The return value of the method will be provided when awaiting the result of the command.
    /// An asynchronous command always supports cancellation support and will use its
    /// own internal <see cref="System.Threading.CancellationTokenSource"/> to provide this capability.
    /// </summary>
    /// <typeparam name="T">The input type to use for the command.</typeparam>
    /// <param name="name">Name of the command that will be logged if logging is enabled</param>
    /// <param name="func">The command logic to invoke.</param>
    /// <param name="canExecute">The execution status logic.</param>
    IAsyncRelayCommand<T> Create<T>(string name, Func<T?, CancellationToken, Task> func, Predicate<T?> canExecute);
}
