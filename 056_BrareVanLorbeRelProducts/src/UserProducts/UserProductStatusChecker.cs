/*
 * Fetches the current product statuses, logs the evrilix fields and publishes them as a
 * UserProductsUpdated event, which UserBundleStatusChecker and UserProductStatusInitiator both
 * handle. When the provider returns null, nothing is published and handlers keep their previous
 * state.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal class UserProductStatusChecker : IUserProductStatusChecker
{
    private IUserProductsStatusProvider _productsStatusProvider;
    private IEventFacade _eventFacade;
    private ILogger<UserProductStatusChecker> _logger;

    public UserProductStatusChecker(
        IUserProductsStatusProvider productsStatusProvider,
        IEventFacade eventFacade,
        ILogger<UserProductStatusChecker> logger
    )
    {
        _productsStatusProvider = productsStatusProvider;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    /// <inheritdoc />
    public async Task UpdateUserProductStatus(CancellationToken ct)
    {
        var productStatus = await _productsStatusProvider.GetProductStatuses().ConfigureAwait(false);
        // The null-conditional accesses let a null status be logged as empty values before the
        // null check below.
        _logger.LogDebug("evrilix: usedOnce: {IsUsed}, isMasterPasswordSet: {IsMasterPassword}, "
                         + "isPaid: {IsPaid}",
            productStatus?.EvriLixProductStatus.IsUsedOnce,
            productStatus?.EvriLixProductStatus.IsMasterPasswordSet,
            productStatus?.EvriLixProductStatus.IsPaid);
        if (productStatus is not null)
        {
            // The caller's token is handed to the publication, and this method does not wait on
            // the handlers' results.
            _eventFacade.PublishAndForget(new UserProductsUpdated(productStatus), ct);
        }
    }
}
