/*
 * Base for command decorators. It forwards state, cancellation, CanExecute and notifications to
 * the wrapped command and leaves ExecuteAsync(T) to subclasses, so each decorator adds behaviour
 * around one call. The synchronous and untyped entry points all funnel into that abstract method.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.UI.Commands.Decorators;

internal abstract class BaseAsyncCommand<T> : IAsyncRelayCommand<T>
{
    protected readonly IAsyncRelayCommand<T> DecoratedCommand;

    public BaseAsyncCommand(IAsyncRelayCommand<T> decoratedCommand)
    {
        DecoratedCommand = decoratedCommand;
        // Re-raises the inner command's property changes with this decorator as sender, so
        // bindings on the outer command see IsRunning and similar updates.
        DecoratedCommand.PropertyChanged += (_, args) =>
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(args.PropertyName));
        };
    }

    public virtual bool CanExecute(object? parameter)
    {
        return DecoratedCommand.CanExecute(parameter);
    }

    public virtual void Execute(object? parameter)
    {
        _ = ExecuteAsync(parameter);
    }

    public abstract Task ExecuteAsync(T? parameter);

    public virtual Task ExecuteAsync(object? parameter)
    {
        var args = GetCommandArgument(parameter);
        return ExecuteAsync(args);
    }

    public void Execute(T? parameter)
    {
        _ = ExecuteAsync(parameter);
    }

    public event EventHandler? CanExecuteChanged
    {
        add
        {
            DecoratedCommand.CanExecuteChanged += value;
            // Handlers are also hooked to WPF's CommandManager requery, so bound controls re-check
            // CanExecute on global input changes and not only on inner notifications.
            CommandManager.RequerySuggested += value;
        }
        remove
        {
            DecoratedCommand.CanExecuteChanged -= value;
            CommandManager.RequerySuggested -= value;
        }
    }

    public void NotifyCanExecuteChanged()
    {
        DecoratedCommand.NotifyCanExecuteChanged();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public void Cancel()
    {
        DecoratedCommand.Cancel();
    }

    public Task? ExecutionTask => DecoratedCommand.ExecutionTask;

    public bool CanBeCanceled => DecoratedCommand.CanBeCanceled;

    public bool IsCancellationRequested => DecoratedCommand.IsCancellationRequested;

    public bool IsRunning => DecoratedCommand.IsRunning;

    public bool CanExecute(T? parameter)
    {
        return DecoratedCommand.CanExecute(parameter);
    }

    /// <summary>
    /// A parameter that is not of type T, including null, becomes default; with T as int, the
    /// string "5" yields 0.
    /// </summary>
    private static T? GetCommandArgument(object? parameter)
    {
        if (parameter is T args)
        {
            return args;
        }

        return default;
    }
}
