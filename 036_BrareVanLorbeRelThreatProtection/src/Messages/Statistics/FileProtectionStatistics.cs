using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;

public class FileProtectionStatistics : IBaseEvent
{
    public int DetectedMalwareCount { get; set; }
    public int QuarantinedMalwareCount { get; set; }
}
