/*
 * Holds at most one pending accept-invite modal and publishes it once a Meshnet state event
 * reports On; a second Enqueue before then replaces the first.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.Launch.DeepLinks
{
    internal sealed class MeshnetInviteModalQueuer : IEventHandler<MeshnetStateEvent>
    {
        private readonly IEventFacade _eventFacade;
        private ShowMeshnetAcceptInviteModal? _queuedModal;

        public MeshnetInviteModalQueuer(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public void Enqueue(in ShowMeshnetAcceptInviteModal modal)
        {
            _queuedModal = modal;
        }

        public async Task Handle(MeshnetStateEvent message, CancellationToken token)
        {
            if (message.State != MeshnetState.On || _queuedModal is null)
            {
                return;
            }

            // The slot is cleared only after Publish completes, so if publishing throws, the modal
            // stays queued for the next On event.
            await _eventFacade.Publish(_queuedModal.Value, token);
            _queuedModal = null;
        }
    }
}
