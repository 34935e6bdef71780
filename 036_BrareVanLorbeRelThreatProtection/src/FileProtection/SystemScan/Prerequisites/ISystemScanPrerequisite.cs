using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan.Prerequisites;

public interface ISystemScanPrerequisite
{
    Task<bool> Check(CancellationToken ct);
}
