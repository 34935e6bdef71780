/*
 * Periodically checks for a billing alert while a user is logged in and publishes it as
 * HighImportanceAlertUpdated. After startup, or on a user change if that has not happened yet, it
 * reads the check interval from remote config and prepares a lazily created periodic task. Login
 * starts the task with an immediate first tick, and logout stops it and publishes a Default alert.
 * Each tick publishes only when the feature flag is on and the provider returns a valid alert.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Enums;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Security.UI.Expiration.Services;

public class CreditCardExpirationObserver : IOnUserChange, IAfterStartup
{
    private readonly ILogger<CreditCardExpirationObserver> _logger;
    private readonly IEventFacade _eventFacade;
    private readonly IFeatureConfigFacade _featureConfig;
    private readonly IBillingAlertProvider _billingAlertProvider;
    private readonly IRemoteConfigSettingsManager _remoteConfig;
    private readonly IPeriodicTaskFactory _periodicTaskFactory;
    private readonly BrareVan.FendaTo.Core.Interfaces.IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Null until InitPeriodicTask runs. The Lazy defers creating the periodic task until Value is
    /// first read, so InitPeriodicTask itself only fetches the interval.
    /// </summary>
    private Lazy<IPeriodicTask> _cardCheckPeriodicTask;

    public CreditCardExpirationObserver(
        IPeriodicTaskFactory periodicTaskFactory,
        IEventFacade eventFacade,
        IFeatureConfigFacade featureConfig,
        IBillingAlertProvider billingAlertProvider,
        IRemoteConfigSettingsManager remoteConfig,
        ILogger<CreditCardExpirationObserver> logger,
        BrareVan.FendaTo.Core.Interfaces.IDeveloperAnalytics developerAnalytics)
    {
        _logger = logger;
        _eventFacade = eventFacade;
        _featureConfig = featureConfig;
        _billingAlertProvider = billingAlertProvider;
        _remoteConfig = remoteConfig;
        _periodicTaskFactory = periodicTaskFactory;
        _developerAnalytics = developerAnalytics;
    }

    public async Task OnAfterStartup()
    {
        await InitPeriodicTask();
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        try
        {
            // Covers a user change that arrives before OnAfterStartup has set the field.
            if (_cardCheckPeriodicTask == null)
            {
                await InitPeriodicTask();
            }

            if (user.IsLoggedIn())
            {
                // Starting only when not running prevents a second start if another logged-in user
                // change arrives.
                if (!_cardCheckPeriodicTask.Value.IsRunning)
                {
                    // startImmediately makes the first check run right away instead of waiting
                    // one full interval.
                    _cardCheckPeriodicTask.Value.Start(OnCardCheckPeriodicTaskTick, startImmediately: true);
                }
            }
            else
            {
                // Reading Value here creates the task if it was never created, then stops it.
                _cardCheckPeriodicTask?.Value.Stop();
                // On logout a Default alert type is signalled instead of the billing alert types
                // that ticks send.
                _eventFacade.PublishAndForget(new HighImportanceAlertUpdated(AlertType.Default), cancellationToken);
            }
        }
        catch (Exception e)
        {
            // Wraps the error in this observer's own exception type for the error report. It then
            // stops the task after any failure in this handler, including one from
            // InitPeriodicTask; if the field is still null, there is nothing to stop.
            var exceptionToReport = new CreditCardExpirationObserverException(e.Message, e);
            _logger.LogErrorReport(exceptionToReport, e.Message);
            _cardCheckPeriodicTask?.Value.Stop();
        }
    }

    private async Task InitPeriodicTask()
    {
        // The interval is captured here, so the task created by the Lazy keeps this value even if
        // remote config changes later.
        var refreshTimeSpan = await _remoteConfig.GetExpiredCreditCardCheckInterval();
        _cardCheckPeriodicTask = new Lazy<IPeriodicTask>(() =>
            _periodicTaskFactory.Create(
                refreshTimeSpan));
    }

    private Task OnCardCheckPeriodicTaskTick(PeriodicTaskTriggeredEventArgs args, CancellationToken ct)
    {
        _logger.LogDebug("Periodic credit card checked task fired");
        return CheckCardExpiration();
    }

    private async Task CheckCardExpiration()
    {
        // When the flag is off, the tick publishes nothing.
        if (await _featureConfig.IsExpiredCreditCardMessageEnabled())
        {
            // Passing default means the provider call ignores the tick's cancellation token.
            var billingAlert = await _billingAlertProvider.GetBillingAlert(default);
            // An invalid alert is ignored; a valid one is published with its type and action URL.
            if (billingAlert.IsValid)
            {
                _eventFacade.PublishAndForget(
                    new HighImportanceAlertUpdated(
                        billingAlert.Type, billingAlert.AlertUrl));
            }
        }
    }
}

/// <summary>
/// Carries failures from OnUserChanged so they are reported under a type specific to this observer.
/// </summary>
public class CreditCardExpirationObserverException : Exception
{
    public CreditCardExpirationObserverException(string message)
        : base(message)
    {
    }

    public CreditCardExpirationObserverException(string message, Exception ex)
        : base(message, ex)
    {
    }
}
