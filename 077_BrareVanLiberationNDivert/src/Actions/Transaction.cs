/*
 * Collects driver steps in order and runs them as one transaction on a single driver handle.
 * Builder methods only append delegates to a list, and nothing touches the driver until Execute.
 * Execute takes a lock shared with the caller, acquires the handle, begins the transaction, runs
 * each step in insertion order and commits. Any failure aborts the transaction, is logged with the
 * caller's file and method, and is rethrown. A shutdown-time NDivertException is swallowed with
 * neither abort nor commit.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using System.Runtime.CompilerServices;
using Path = System.IO.Path;

namespace BrareVan.Liberation.NDivert.Actions;

internal class Transaction
{
    /// <summary>
    /// The lock object is supplied from outside, so transactions built on the same object execute
    /// one at a time.
    /// </summary>
    private readonly object _actionLock;
    private readonly ILogger? _logger;
    private readonly ITransactionControl _transactionControl;
    private readonly IDriverManager _driverManager;
    private readonly List<Action<DriverSafeHandle>> _actions;

    public Transaction(
        ILogger? logger,
        ITransactionControl transactionControl,
        IDriverManager driverManager,
        object actionLock)
    {
        _actionLock = actionLock;
        _logger = logger;
        _transactionControl = transactionControl;
        _driverManager = driverManager;
        _actions = new List<Action<DriverSafeHandle>>();
    }

    public Transaction LogDebug(string message)
    {
        return Log(message, LogLevel.Debug);
    }

    public Transaction LogInformation(string message)
    {
        return Log(message, LogLevel.Information);
    }

    public Transaction Log(string message, LogLevel logLevel)
    {
        // The logger is read when the step runs, not when added; a null logger skips the message.
        _actions.Add(_ => _logger?.Log(logLevel, message));

        return this;
    }

    public Transaction AddWithLogging(
        Action<DriverSafeHandle> action,
        [CallerFilePath] string? callerFile = default,
        [CallerMemberName] string? callerMethod = default)
    {
        _actions.Add(safeHandle =>
        {
            // Built when the step runs, from caller info captured when the step was added; for
            // example, Features/Foo.cs and Enable give Foo.Enable.
            var identifier = $"{Path.GetFileNameWithoutExtension(callerFile) ?? "UnknownFile"}.{callerMethod ?? "UnknownMethod"}";

            _logger?.LogInformation("Method {method} started", identifier);
            // If the action throws, the finished message is skipped and the exception reaches
            // Execute's abort path.
            action.Invoke(safeHandle);
            _logger?.LogInformation("Method {method} finished", identifier);
        });

        return this;
    }

    public Transaction Add(Action<DriverSafeHandle> action)
    {
        _actions.Add(action);
        return this;
    }

    public Transaction AddWhen(Func<DriverSafeHandle, bool> condition, Action<DriverSafeHandle> action)
    {
        _actions.Add(driverHandle =>
        {
            // The condition is evaluated inside the transaction, against the same handle, only
            // when this step runs.
            if (condition.Invoke(driverHandle))
            {
                action.Invoke(driverHandle);
            }
        });
        return this;
    }

    public void Execute(
        [CallerFilePath] string? callerFile = default,
        [CallerMemberName] string? callerMethod = default)
    {
        var file = Path.GetFileNameWithoutExtension(callerFile) ?? "UnknownFile";
        var method = callerMethod ?? "UnknownMethod";

        lock (_actionLock)
        {
            // The handle is disposed when the lock block exits, after commit or abort.
            using var driverHandle = _driverManager.AcquireDriver();
            DriverOperationWrapper.ProcessOnDriver(
                driverHandle,
                handle =>
                {
                    _transactionControl.BeginTransaction(handle);
                    _actions.ForEach(action => action.Invoke(handle));
                    _transactionControl.CommitTransaction(handle);
                },
                _transactionControl.AbortTransaction,
                _logger,
                $"Method {file}.{method} failed", rethrow: true);
        }
    }
}
