using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;

/// <summary>
/// Detail dialog of one web threat: the referrer and the URLs detected on it.
/// </summary>
public abstract class WebThreatModalViewModel(ICommandFactory commandFactory, IEventFacade eventFacade, IThreatProtectionAnalytics analytics) : Screen
{
    protected ICommandFactory CommandFactory { get; } = commandFactory;
    protected IEventFacade EventFacade { get; } = eventFacade;
    protected IThreatProtectionAnalytics Analytics { get; } = analytics;

    public Referrer? Referrer { get; private set; }

    public void SetReferrer(Referrer referrer)
    {
        Referrer = referrer;
        NotifyOfPropertyChange(nameof(Referrer));
    }
}
