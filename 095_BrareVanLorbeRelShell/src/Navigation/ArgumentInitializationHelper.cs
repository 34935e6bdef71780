/*
 * Delivers navigation arguments to a screen when it activates, and returns a task that completes
 * once the screen's OnActivateWith handler finishes. An already active screen gets the arguments
 * at once, but only if it implements IAlwaysActivateWith. Otherwise a one-shot Activated handler
 * waits for activation, and a five-second timeout cancels the task and detaches the handler.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Shell.Navigation;

internal static class ArgumentInitializationHelper
{
    private static readonly TimeSpan _activationTimeout = TimeSpan.FromSeconds(5);

    public static Task Create<T>(IActivate screenInstance, T args, ILogger? logger)
    {
        // Null arguments, as sent for navigation without arguments, need no delivery.
        if (args == null)
        {
            return Task.CompletedTask;
        }

        if (screenInstance is not IActivateWith<T> instance)
        {
            logger?.LogWarning("Navigating to {Name} with arguments is not supported", screenInstance.GetType().Name);
            return Task.CompletedTask;
        }

        if (screenInstance.IsActive)
        {
            return screenInstance is IAlwaysActivateWith<T> alwaysInstance
                ? alwaysInstance.OnActivateWith(args)
                : Task.CompletedTask;
        }

        // Asynchronous continuations keep awaiting callers from running inline inside the event
        // handler or the timer callback.
        var tcs = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);
        var cts = new CancellationTokenSource(_activationTimeout);

        cts.Token.Register(() =>
        {
            screenInstance.Activated -= Event;

            if (tcs.TrySetCanceled())
            {
                logger?.LogWarning("Navigation activation timed out, {Name}", screenInstance.GetType().Name);
            }

            cts.Dispose();
        });

        screenInstance.Activated += Event;

        return tcs.Task;

        // Handles only the first Activated event, since finally unsubscribes it; any exception
        // from OnActivateWith faults the returned task.
        async Task Event(object? sender, ActivationEventArgs e)
        {
            try
            {
                // The timeout has already fired and cancelled the task, so the arguments are not
                // delivered.
                if (cts.IsCancellationRequested)
                {
                    return;
                }

                await instance.OnActivateWith(args);
                tcs.TrySetResult(null);
            }
            catch (Exception ex)
            {
                tcs.TrySetException(ex);
                logger?.LogWarning("Error while navigating to {View}", screenInstance.GetType().Name);
            }
            finally
            {
                screenInstance.Activated -= Event;
                cts.Dispose();
            }
        }
    }
}
