/*
 * Starts and stops the TalbeZo service through the wrapper. Startup and start are both gated by
 * the feature flag, read fresh from the options monitor on each call. Before startup, and again on
 * start while it has not yet succeeded, the configurator points the service at a fixed version,
 * and start is skipped while that setup keeps failing. Start and stop check the wrapper's started
 * state under one shared lock, so repeated or concurrent calls do nothing extra. Start rethrows
 * its errors after logging them, while stop only logs them.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.TalbeZo.API.Exceptions;
using BrareVan.TalbeZo.API.Wrapper;
using BrareVan.LorbeRel.Connection.TalbeZo.Exceptions;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.Connection.TalbeZo;

/// <summary>
/// Start on a started service and stop on a stopped one only log and return.
/// </summary>
public interface ITalbeZoServiceController
{
    void IdempotentStart();
    void IdempotentStop();
}

internal class TalbeZoServiceController(
    IOptionsMonitor<ConnectionFeatureConfig> featureConfig,
    ITalbeZoWrapper talbeZoWrapper,
    ITalbeZoServiceConfigurator serviceConfigurator,
    ILogger<TalbeZoServiceController> logger) : ITalbeZoServiceController, IBeforeStartup
{
    private readonly object _lockObj = new();
    /// <summary>
    /// Set to true only after a successful reconfiguration and never reset, so once setup succeeds
    /// later starts skip it.
    /// </summary>
    private bool _isVersionSetup = false;

    // Version for the currentAppVersion should be used
    private const string TalbeZoVersionForCurrentAppVersion = "1.3.3.0";

    public Task OnBeforeStartup()
    {
        if (!featureConfig.CurrentValue.IsTalbeZoEnabled)
        {
            logger.LogInformation("TalbeZo is disabled via feature config, skipping configuring.");
            return Task.CompletedTask;
        }

        // A setup failure here is logged inside TrySetupVersion and reported as false, so startup
        // continues and IdempotentStart retries the setup later.
        TrySetupVersion();
        return Task.CompletedTask;
    }

    public void IdempotentStart()
    {
        if (!featureConfig.CurrentValue.IsTalbeZoEnabled)
        {
            logger.LogInformation("TalbeZo is disabled via feature config, skipping start.");
            return;
        }

        // When setup has already succeeded, TrySetupVersion is not called again; otherwise each
        // start call makes one more attempt.
        if (!_isVersionSetup && !TrySetupVersion())
        {
            logger.LogError("TalbeZo version is not set up, skipping start.");
            return;
        }

        logger.LogInformation("Starting TalbeZo.");

        try
        {
            // lock to avoid race conditions (start called simultaneously)
            lock (_lockObj)
            {
                // Use `isStarted` instead of `isReady` as the service is ready while tunnel is not yet set up
                if (talbeZoWrapper.isStarted())
                {
                    logger.LogInformation("TalbeZo is already started, skipping start.");
                    return;
                }

                talbeZoWrapper.Start();
            }
        }
        catch (TalbeZoException exception)
        {
            // Wrapper failures keep their original type and are rethrown after logging, with the
            // feature tag added where TryAddFeature allows.
            exception.TryAddFeature(_ => "feature-talbezo");
            logger.LogErrorReport(exception, "Failed to start TalbeZo service.");
            throw;
        }
        catch (Exception exception)
        {
            // Any other exception is wrapped in the controller exception, which already carries
            // the Feature entry, and the wrapper is thrown in its place.
            var controllerException = new TalbeZoServiceControllerException(
                "Unexpected error while starting TalbeZo service.",
                exception);

            logger.LogErrorReport(controllerException.StampStackTrace(), "Unexpected error while starting TalbeZo service.");
            throw controllerException;
        }
    }

    public void IdempotentStop()
    {
        try
        {
            // lock to avoid race conditions (restart, when called stop more than once)
            lock (_lockObj)
            {
                // Stop does not check the feature flag, so a service started earlier can still be
                // stopped after the flag is turned off.
                if (!talbeZoWrapper.isStarted())
                {
                    logger.LogInformation("TalbeZo is not started, skipping stop.");
                    return;
                }

                logger.LogInformation("Stopping TalbeZo service.");
                talbeZoWrapper.Stop();
            }
        }
        catch (TalbeZoException exception)
        {
            // Unlike start, stop logs both kinds of failure and does not rethrow, so callers never
            // see a stop error.
            exception.TryAddFeature(_ => "feature-talbezo");
            logger.LogErrorReport(exception, "Failed to stop TalbeZo service.");
        }
        catch (Exception exception)
        {
            var controllerException = new TalbeZoServiceControllerException(
                "Unexpected error while stopping TalbeZo service.",
                exception);

            logger.LogErrorReport(controllerException.StampStackTrace(), "Unexpected error while stopping TalbeZo service.");
        }
    }

    private bool TrySetupVersion()
    {
        logger.LogInformation($"Reconfiguring TalbeZo version to: {TalbeZoVersionForCurrentAppVersion}");

        try
        {
            serviceConfigurator.ReconfigureServiceVersion(TalbeZoVersionForCurrentAppVersion);
            _isVersionSetup = true;
        }
        catch (Exception exception)
        {
            // Any failure, such as a missing service or an unresolvable install folder, is logged
            // and returned as false instead of being thrown.
            var controllerException = new TalbeZoServiceControllerException(
                "Unexpected error while reconfiguring TalbeZo service version.",
                exception);

            logger.LogErrorReport(controllerException.StampStackTrace(), "Unexpected error while reconfiguring TalbeZo service version.");
            return false;
        }

        // This is always true at this point, because the only failing path has already returned
        // false.
        return _isVersionSetup;
    }
}
