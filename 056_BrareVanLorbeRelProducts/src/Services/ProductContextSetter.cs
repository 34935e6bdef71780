/*
 * Maps each products update into two FendaTo models and pushes them into the user context, apps
 * setup first and subscriptions second, finishing synchronously.
 */
using System.Threading;
using System.Threading.Tasks;
using FendaToApps = BrareVan.FendaTo.Core.Models.AppsSetup;
using FendaToSubscriptions = BrareVan.FendaTo.Core.Models.AppsSubscriptions;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.UserProducts;

namespace BrareVan.LorbeRel.Products.Services;

/// <summary>
/// On every product status update, copies the lock and pass app flags into the user context kept by
/// the FendaTo layer.
/// </summary>
internal class ProductContextSetter : IEventHandler<UserProductsUpdated>
{
    private readonly IBridaLiaUserContextSetter _userContextSetter;

    public ProductContextSetter(IBridaLiaUserContextSetter userContextSetter)
    {
        _userContextSetter = userContextSetter;
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        // Setup flags come from the EvriLix and RalreRa statuses: whether a master password is set
        // and whether the app was used once.
        var appsSetup = new FendaToApps
        {
            EvriLixMasterPassword = notification.UserProductStatus.EvriLixProductStatus.IsMasterPasswordSet,
            RalreRaMasterPassword = notification.UserProductStatus.RalreRaProductStatus.IsMasterPasswordSet,
            EvriLixUsed = notification.UserProductStatus.EvriLixProductStatus.IsUsedOnce,
            RalreRaUsed = notification.UserProductStatus.RalreRaProductStatus.IsUsedOnce
        };
        // Meldetra and MelranexProtect are set to null on every update; only the EvriLix and
        // RalreRa active flags come from the notification.
        var subscriptions = new FendaToSubscriptions
        {
            Meldetra = null,
            MelranexProtect = null,
            EvriLix = notification.UserProductStatus.EvriLixProductStatus.IsActive,
            RalreRa = notification.UserProductStatus.RalreRaProductStatus.IsActive
        };

        _userContextSetter.SetAppsSetup(appsSetup);
        _userContextSetter.SetAppsSubscriptions(subscriptions);

        // Nothing is awaited, so an already completed task is returned.
        return Task.CompletedTask;
    }
}
