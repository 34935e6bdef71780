/*
 * Keeps the file-protection detection counters current by publishing a FileProtectionStatistics
 * event built from the API's 30-day statistics. A refresh runs on each
 * ThreatProtectionUpdateFileHistory message. While the malware scanner state is On, a periodic
 * task also refreshes every five seconds, and a property-change subscription on the feature states
 * starts and stops that task. Dispose ends both the task and the subscription.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;

internal class FileProtectionStatisticsHandler : IEventHandler<ThreatProtectionUpdateFileHistory>, IDisposable
{
    private const int DefaultMalwareScanLimitDays = 30;

    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly IEventFacade _eventFacade;
    private readonly IPeriodicTask _periodicTask;
    private readonly IFileProtectionApi _api;
    private readonly TimeSpan _counterUpdateInterval = TimeSpan.FromSeconds(5);

    public FileProtectionStatisticsHandler(
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        IEventFacade eventFacade,
        IPeriodicTaskFactory periodicTaskFactory,
        IFileProtectionApi api)
    {
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _eventFacade = eventFacade;
        _api = api;
        // Created with the interval but not started here; the task only runs after
        // MalwareScannerState changes to On.
        _periodicTask = periodicTaskFactory.Create(_counterUpdateInterval);

        // Registered through the weak-event manager and filtered to MalwareScannerState, so
        // ToggleTimer sees only changes to that property.
        PropertyChangedEventManager.AddHandler(
            _threatProtectionFeatureStates,
            ToggleTimer,
            nameof(ThreatProtectionFeatureStates.MalwareScannerState));
    }

    public async Task Handle(ThreatProtectionUpdateFileHistory message, CancellationToken token)
    {
        await Update(token);
    }

    private async Task Update(CancellationToken ct)
    {
        var statistics = new FileProtectionStatistics();

        // When the API result is not Ok, the counters keep whatever a new FileProtectionStatistics
        // holds and the event is still published, so subscribers get a statistics object after a
        // failure too.
        if ((await _api.GetStatistics(DefaultMalwareScanLimitDays, ct).ConfigureAwait(false))
            .IsOk(out var dto))
        {
            statistics.DetectedMalwareCount = dto.DetectedMalwareCount;
            statistics.QuarantinedMalwareCount = dto.QuarantinedMalwareCount;
        }

        await _eventFacade.PublishAsync(statistics, ct);
    }

    internal void ToggleTimer(object? sender, PropertyChangedEventArgs args)
    {
        // States other than On and Off leave the timer as it is.
        if (_threatProtectionFeatureStates.MalwareScannerState == TpFeatureRunState.On)
        {
            StartTimer();
        }

        if (_threatProtectionFeatureStates.MalwareScannerState == TpFeatureRunState.Off)
        {
            StopTimer();
        }
    }

    private void StartTimer()
    {
        // These guards stop repeated On or Off notifications from restarting the task or stopping
        // it twice.
        if (_periodicTask.IsRunning)
        {
            return;
        }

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
        PropertyChangedEventManager.RemoveHandler(
            _threatProtectionFeatureStates,
            ToggleTimer,
            nameof(ThreatProtectionFeatureStates.MalwareScannerState));
    }
}
