/*
 * Turns an accept-invitation deep link into a request to show the Meshnet accept-invite modal,
 * carrying the link's email and token. When Meshnet is already enabled, the modal event is
 * published at once. Otherwise the event is parked in the shared MeshnetInviteModalQueuer and the
 * main Meshnet window is opened. The queuer publishes the parked modal later, when a Meshnet state
 * event reports On.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.Launch.DeepLinks
{
    internal class MeshnetAcceptInvitationDeepLinkActionHandler : IDeepLinkHandler
    {
        private const string EmailParamKey = "email";
        private const string TokenParamKey = "token";

        private readonly IEventFacade _eventFacade;
        private readonly MeshnetInviteModalQueuer _meshnetInviteModalQueuer;
        private readonly IMeshnetUserConfigStore _meshnetUserConfig;

        public MeshnetAcceptInvitationDeepLinkActionHandler(
            IEventFacade eventFacade,
            MeshnetInviteModalQueuer meshnetInviteModalQueuer,
            IMeshnetUserConfigStore meshnetUserConfig)
        {
            _eventFacade = eventFacade;
            _meshnetInviteModalQueuer = meshnetInviteModalQueuer;
            _meshnetUserConfig = meshnetUserConfig;
        }

        public async Task Process(DeepLink deepLinkAction, CancellationToken ct)
        {
            // Missing parameters become empty strings, so the modal is raised even when the link
            // carries no email or token.
            string email = deepLinkAction.GetFirstParameter(EmailParamKey) ?? string.Empty;
            string token = deepLinkAction.GetFirstParameter(TokenParamKey) ?? string.Empty;

            bool isMeshnetEnabled = await _meshnetUserConfig.GetEnabled();
            if (isMeshnetEnabled)
            {
                await _eventFacade.Publish(new ShowMeshnetAcceptInviteModal(email, token));
            }
            else
            {
                _meshnetInviteModalQueuer.Enqueue(new ShowMeshnetAcceptInviteModal(email, token));
                await _eventFacade.Publish(new ShowMeshnetMainWindow());
            }
        }
    }
}
