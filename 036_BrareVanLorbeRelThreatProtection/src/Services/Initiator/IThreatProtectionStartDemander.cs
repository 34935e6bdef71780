using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Certificates;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

public interface IThreatProtectionStartDemander
{
    int Priority { get; }
    DemandType QueryDemandApplies();
    Task<DemandType> AgreeWithDemand();
    void Dispose();
}
