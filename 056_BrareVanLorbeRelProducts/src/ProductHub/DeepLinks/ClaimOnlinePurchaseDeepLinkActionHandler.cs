/*
 * Responds to a deep link by publishing in-process requests to update user services and then user
 * products, ignoring the link's contents.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Products.Contracts.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using LorbeRel.Core.Messages.Settings;

namespace BrareVan.LorbeRel.Products.ProductHub.DeepLinks;

public class ClaimOnlinePurchaseDeepLinkActionHandler : IDeepLinkHandler
{
    private readonly IEventFacade _eventFacade;

    public ClaimOnlinePurchaseDeepLinkActionHandler(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task Process(DeepLink deepLink, CancellationToken ct)
    {
        // Each publish is awaited, so the product request goes out only after the service
        // request's publish has completed.
        await _eventFacade.Publish(new UserServiceUpdateRequested(), ct);
        await _eventFacade.Publish(new UserProductUpdateRequested(), ct);
    }
}
