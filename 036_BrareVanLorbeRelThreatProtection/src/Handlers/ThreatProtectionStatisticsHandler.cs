/*
 * Merges file protection and vulnerability statistics into one combined ThreatProtectionStatistics
 * event. Each handler overwrites only its own counts and then republishes all three, so every
 * snapshot carries the latest value from each source, and zero for a source not yet heard from.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers;

internal class ThreatProtectionStatisticsHandler :
        IEventHandler<FileProtectionStatistics>,
        IEventHandler<VulnerabilityDetectionStatistics>
{
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Last-received values, shared by both handlers and kept between messages.
    /// </summary>
    private int _detectedMalwareCount;
    private int _quarantinedMalwareCount;
    private int _vulnerabilityDetectionAppsCount;
    public ThreatProtectionStatisticsHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task Handle(FileProtectionStatistics notification, CancellationToken cancellationToken)
    {
        _detectedMalwareCount = notification.DetectedMalwareCount;
        _quarantinedMalwareCount = notification.QuarantinedMalwareCount;
        await UpdateStatistics();
    }

    public async Task Handle(VulnerabilityDetectionStatistics notification, CancellationToken cancellationToken)
    {
        _vulnerabilityDetectionAppsCount = notification.Count;
        await UpdateStatistics();
    }

    /// <summary>
    /// For example, file statistics of 3 detected and 1 quarantined, followed by 2 vulnerable apps,
    /// publish (3, 1, 0) and then (3, 1, 2).
    /// </summary>
    private async Task UpdateStatistics()
    {
        await _eventFacade.PublishAsync(new ThreatProtectionStatistics
        {
            DetectedMalwareCount = _detectedMalwareCount,
            QuarantinedMalwareCount = _quarantinedMalwareCount,
            VulnerabilityDetectionAppsCount = _vulnerabilityDetectionAppsCount
        });
    }
}
