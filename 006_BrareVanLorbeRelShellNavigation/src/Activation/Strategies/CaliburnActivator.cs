/*
 * Activation strategy built on Caliburn.Micro. A segment with no parent is activated directly
 * through IActivate, while one whose parent is a Caliburn IConductor is handed to that conductor.
 * Any other parent leaves the instance untouched and returns false, so another strategy must
 * succeed or InstanceActivator throws.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Navigation.State;
using BrareVan.LorbeRel.Shell.Navigation.Utils;

namespace BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;

internal partial class CaliburnActivator : IInstanceActivationStrategy
{
    private readonly ILogger<CaliburnActivator> _logger;

    public CaliburnActivator(ILogger<CaliburnActivator> logger)
    {
        _logger = logger;
    }

    public async Task<bool> Activate(NavigationState state, CancellationToken ct)
    {
        // Disposed at the end of Activate on every return path, including the early returns.
        using var timeLogger = TimedExecutionLogger.Create(_logger, state.Current.Name);

        var parent = state.Current.Parent;
        var instance = state.Current.Instance;

        if (parent is null)
        {
            return await ActivateWithoutParent(instance, ct);
        }

        // The conductor decides how the child becomes active; success is reported as soon as its
        // call completes.
        if (parent is IConductor conductor)
        {
            await ActivateWithParent(instance, conductor, ct);

            return true;
        }

        // A non-null parent that is not an IConductor yields false, leaving activation to other
        // strategies.
        LogNotCaliburnConductorCannotActivate();

        return false;
    }

    private async Task ActivateWithParent(object instance, IConductor conductor, CancellationToken ct)
    {
        LogActivatingInstanceInsideParent(instance);

        await conductor.ActivateItemAsync(instance, ct);
    }

    /// <summary>
    /// Root case: a null instance or any instance that is not IActivate returns false.
    /// </summary>
    private async Task<bool> ActivateWithoutParent(object instance, CancellationToken ct)
    {
        if (instance is not IActivate activate)
        {
            LogRootViewModelIsNotACaliburnViewModelCannotActivate();

            return false;
        }

        LogActivatingInstanceWithoutAParent(instance);

        // A root that is already active is not activated again but still counts as success, so
        // navigating to it again does not fail.
        if (activate.IsActive)
        {
            LogInstanceInstanceAlreadyActive(instance);
        }
        else
        {
            await activate.ActivateAsync(ct);
        }

        return true;
    }

    [LoggerMessage(LogLevel.Debug, "Root view model is not a caliburn view model, cannot activate")]
    private partial void LogRootViewModelIsNotACaliburnViewModelCannotActivate();

    [LoggerMessage(LogLevel.Debug, "Activating '{Instance}' without a parent")]
    private partial void LogActivatingInstanceWithoutAParent(object instance);

    [LoggerMessage(LogLevel.Debug, "Activating '{Instance}' inside a parent")]
    private partial void LogActivatingInstanceInsideParent(object instance);

    [LoggerMessage(LogLevel.Debug, "Not a caliburn conductor, cannot activate")]
    private partial void LogNotCaliburnConductorCannotActivate();

    [LoggerMessage(LogLevel.Debug, "Instance '{instance}' already active")]
    private partial void LogInstanceInstanceAlreadyActive(object instance);
}
