using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Modals;

public sealed class TrackerModalViewModel(ICommandFactory commandFactory, IEventFacade eventFacade, IThreatProtectionAnalytics analytics)
    : WebThreatModalViewModel(commandFactory, eventFacade, analytics);
