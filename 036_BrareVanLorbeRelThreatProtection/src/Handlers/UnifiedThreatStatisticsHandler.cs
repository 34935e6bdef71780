using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.SystemProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Handlers;

/// <summary>
/// Fills the unified threat list from the TP service: file history, vulnerable apps of the current
/// user and web threats. A failed query adds nothing of its kind.
/// </summary>
internal sealed class UnifiedThreatStatisticsHandler(
    ThreatInfoList threats,
    IFileProtectionApi fileProtection,
    ISystemProtectionApi systemProtection,
    IWebProtectionApi webProtection) : IEventHandler<RefreshUnifiedThreats>, IEventHandler<RefreshWebProtectionThreats>
{
    private const int FileHistoryLimit = 1000;
    private const int WebHistoryDays = 30;

    public Task Handle(RefreshUnifiedThreats message, CancellationToken token) => Refresh();

    public Task Handle(RefreshWebProtectionThreats message, CancellationToken token) => Refresh();

    private async Task Refresh()
    {
        var files = await fileProtection.GetHistory(FileHistoryLimit, 0);
        var apps = await systemProtection.GetVulnerableApps(WindowsIdentity.GetCurrent().User?.Value ?? string.Empty);
        var web = await webProtection.GetReferrers(DateTime.Now.AddDays(-WebHistoryDays));
        threats.ReplaceRange(ThreatInfoMapper.MapFileThreats(files.data)
            .Concat(ThreatInfoMapper.MapSystemThreats(apps.data.ToArray(), DateTime.Now))
            .Concat(ThreatInfoMapper.MapWebThreats(web.Value)));
    }
}
