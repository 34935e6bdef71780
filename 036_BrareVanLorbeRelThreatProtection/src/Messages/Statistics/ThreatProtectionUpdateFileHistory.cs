using IBaseEvent = BrareVan.Communication.InProcess.IBaseEvent;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Messages.Statistics;

public class ThreatProtectionUpdateFileHistory : IBaseEvent;
