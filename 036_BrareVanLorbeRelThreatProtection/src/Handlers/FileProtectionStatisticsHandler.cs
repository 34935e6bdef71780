/*
 * Publishes a FileProtectionStatistics message carrying the number of malware files scanned over
 * the last 30 days, both on demand and on a timer. A ThreatProtectionUpdateFileHistory message,
 * arriving through either the in-process event interface or MediatR, runs Update once. A periodic
 * task repeats Update every five seconds while the state machine reports the malware scanner as
 * Enabled. A weak PropertyChanged subscription starts or stops that task as the state changes, and
 * Dispose releases both the task and the subscription.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers;

internal class FileProtectionStatisticsHandler : IEventHandler<ThreatProtectionUpdateFileHistory>, INotificationHandler<ThreatProtectionUpdateFileHistory>, IDisposable
{
    /// <summary>
    /// Day window passed to GetScannedMalwareCount, so the published count covers only the last 30
    /// days.
    /// </summary>
    private const int DefaultMalwareScanLimitDays = 30;

    private readonly IFileProtectionService _fileProtectionService;
    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IEventFacade _eventFacade;
    private readonly IPeriodicTask _periodicTask;

    private readonly TimeSpan _counterUpdateInterval = TimeSpan.FromSeconds(5);

    public FileProtectionStatisticsHandler(
        IFileProtectionService fileProtectionService,
        IThreatProtectionStateMachine stateMachine,
        IEventFacade eventFacade,
        IPeriodicTaskFactory periodicTaskFactory)
    {
        _fileProtectionService = fileProtectionService;
        _stateMachine = stateMachine;
        _eventFacade = eventFacade;

        // The task is created here but not started, so ticking begins only after
        // MalwareScannerState raises a change to Enabled; the state at construction is not
        // checked.
        _periodicTask = periodicTaskFactory.Create(_counterUpdateInterval);

        // PropertyChangedEventManager holds the handler weakly and filters by property name, so
        // only MalwareScannerState changes reach ToggleTimer.
        PropertyChangedEventManager.AddHandler(_stateMachine, ToggleTimer,
            nameof(IThreatProtectionStateMachine.MalwareScannerState));
    }

    public async Task Handle(ThreatProtectionUpdateFileHistory message, CancellationToken token)
    {
        await Update(token);
    }

    private async Task Update(CancellationToken ct)
    {
        var count = await _fileProtectionService.GetScannedMalwareCount(DefaultMalwareScanLimitDays);

        await _eventFacade.PublishAsync(new FileProtectionStatistics
        {
            Count = count,
        }, ct);
    }

    /// <summary>
    /// States other than Enabled and Disabled leave the timer as it is.
    /// </summary>
    internal void ToggleTimer(object sender, PropertyChangedEventArgs args)
    {
        if (_stateMachine.MalwareScannerState == ThreatProtectionFeatureState.Enabled)
        {
            StartTimer();
        }

        if (_stateMachine.MalwareScannerState == ThreatProtectionFeatureState.Disabled)
        {
            StopTimer();
        }
    }

    private void StartTimer()
    {
        // Returning early keeps a repeated Enabled notification from starting a second run of the
        // task.
        if (_periodicTask.IsRunning)
        {
            return;
        }

        // The interval is applied again on each start, so every restart ticks every five seconds.
        _periodicTask.SetInterval(_counterUpdateInterval);
        _periodicTask.Start(Update, true);
    }

    private void StopTimer()
    {
        if (!_periodicTask.IsRunning)
        {
            return;
        }

        _periodicTask.Stop();
    }

    public void Dispose()
    {
        _periodicTask.Dispose();
        PropertyChangedEventManager.RemoveHandler(_stateMachine, ToggleTimer,
            nameof(IThreatProtectionStateMachine.MalwareScannerState));
    }
}
