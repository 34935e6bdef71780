using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.Main.Protect;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

public interface ISystemScanStopConfirmation
{
    Task<bool> Confirm(SystemScanStopTrigger trigger);
}
