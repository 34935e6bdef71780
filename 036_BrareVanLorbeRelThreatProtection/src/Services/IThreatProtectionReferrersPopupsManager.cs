using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.ReferrerDetails;
using BrareVan.LorbeRel.ThreatProtection.UI.Views.ReferrerDetails;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionReferrersPopupsManager
{
    Task ShowReferrerDetailsPopup(Referrer referrer, ReferrerDetailsPopupKind popupKind);
    void CloseReferrerDetailsPopup(int referrerId);
    void CloseAllReferrerDetailsPopups();
    int[] GetOpenPopupsReferrersIds();
    void UpdateReferrerPopupDetails(int id, bool isBlocked);
    Task Handle(WebPopupClose message, CancellationToken cancellationToken);
    Task Handle(WebProtectionRunningStateChanged message, CancellationToken token);
}
