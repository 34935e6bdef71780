/*
 * Handles Meshnet deep links by opening the Meshnet page, and for the action "meshnet-on" also
 * asks for Meshnet to be enabled. Nothing happens at all when the availability checker says
 * Meshnet should not be shown.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;

namespace BrareVan.LorbeRel.Meshnet.App.Launch.DeepLinks
{
    internal class MeshnetDeepLinkActionHandler : IDeepLinkHandler
    {
        private readonly IEventFacade _eventFacade;
        private readonly INavigator _navigator;
        private readonly IMeshnetAvailabilityChecker _availabilityChecker;

        public MeshnetDeepLinkActionHandler(IEventFacade eventFacade, INavigator navigator, IMeshnetAvailabilityChecker availabilityChecker)
        {
            _eventFacade = eventFacade;
            _navigator = navigator;
            _availabilityChecker = availabilityChecker;
        }

        public async Task Process(DeepLink deepLinkAction, CancellationToken ct)
        {
            if (_availabilityChecker.ShouldMeshnetBeShown())
            {
                bool switch_on = deepLinkAction.Action == "meshnet-on";

                // The && short-circuits, so IsAvailable is only queried for a "meshnet-on" link;
                // in this branch navigation happens before the EnableMeshnet event is published.
                if (switch_on && await _availabilityChecker.IsAvailable())
                {
                    await _navigator.NavigateToMeshnet();
                    await _eventFacade.Publish(new EnableMeshnet());
                }
                else
                {
                    // Any other action, or "meshnet-on" while Meshnet is unavailable, only
                    // navigates.
                    await _navigator.NavigateToMeshnet();
                }
            }
        }
    }
}
