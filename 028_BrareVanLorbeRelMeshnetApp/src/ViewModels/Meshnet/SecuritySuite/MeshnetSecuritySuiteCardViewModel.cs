/*
 * Security suite card variant that adds no behaviour of its own: the constructor forwards every
 * service to the base, and the analytics reference reported on card clicks is set to the same
 * home-screen value.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.MelranexDrop.Common;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.SecuritySuite;

internal class MeshnetSecuritySuiteCardViewModel : MeshnetSecuritySuiteCardViewModelBase
{
    public MeshnetSecuritySuiteCardViewModel(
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
