/*
 * Home-screen variant of the meshnet security suite card: it passes all its services unchanged to
 * the shared base and only overrides the analytics reference, which the base sends with every card
 * click.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.SecuritySuite;

internal class MeshnetDashboardSecuritySuiteCardViewModel : MeshnetSecuritySuiteCardViewModelBase
{
    public MeshnetDashboardSecuritySuiteCardViewModel(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IMeshnetServiceInvites serviceInvites,
        ITransfersEntities transferEntities,
        IBridaLiaUiEvents events,
        INavigator navigator)
        : base(meshnetAvailabilityChecker, serviceInvites, transferEntities, events, navigator)
    {
    }

    protected override string AnalyticsFromReference => "home_screen";
}
