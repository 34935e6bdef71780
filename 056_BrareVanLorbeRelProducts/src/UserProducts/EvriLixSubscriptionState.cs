using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.UserProducts;

/// <summary>
/// Caches the latest paid and active flags from each products update; both stay false until the
/// first update arrives.
/// </summary>
internal class EvriLixSubscriptionState : IEvriLixSubscriptionState, IUiEventHandler<UserProductsUpdated>
{
    public bool IsPaid { get; private set; }
    public bool IsActive { get; private set; }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        // Assumes the update always carries a non-null EvriLix status; a null would throw here.
        IsPaid = notification.UserProductStatus.EvriLixProductStatus.IsPaid;
        IsActive = notification.UserProductStatus.EvriLixProductStatus.IsActive;
        return Task.CompletedTask;
    }
}
