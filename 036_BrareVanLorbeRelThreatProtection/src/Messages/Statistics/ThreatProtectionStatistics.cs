using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;

public class ThreatProtectionStatistics : IBaseEvent
{
    public int DetectedMalwareCount { get; set; }
    public int QuarantinedMalwareCount { get; set; }
    public int VulnerabilityDetectionAppsCount { get; set; }
}
