using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;

public sealed class ScamAndFraudAlertModalViewModel : WebThreatModalViewModel
{
    public ScamAndFraudAlertModalViewModel(ICommandFactory commandFactory, IEventFacade eventFacade, IThreatProtectionAnalytics analytics, Referrer referrer)
        : base(commandFactory, eventFacade, analytics) => SetReferrer(referrer);
}
