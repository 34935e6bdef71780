/*
 * Responds to a deep link by publishing two update-request events through the injected event
 * facade, without reading anything from the link itself.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using LorbeRel.Core.Messages.Settings;

namespace BrareVan.LorbeRel.Products.UserProducts
{
    public class ClaimOnlinePurchaseDeepLinkActionHandler : IDeepLinkHandler
    {
        private readonly IEventFacade _eventFacade;

        public ClaimOnlinePurchaseDeepLinkActionHandler(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task Process(DeepLink deepLink, CancellationToken ct)
        {
            // Each publish is awaited in turn, so the service update request is sent before the
            // product update request.
            await _eventFacade.Publish(new UserServiceUpdateRequested(), ct);
            await _eventFacade.Publish(new UserProductUpdateRequested(), ct);
        }
    }
}
