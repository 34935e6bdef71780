/*
 * Asynchronous contract that receives a sequence of promotions to check for new ones or home-view
 * changes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.ProductHub.Notifications;

internal interface IPromotionsNotifier
{
    Task CheckForNewPromotions(IEnumerable<Promotion> promotions);

    Task CheckForHomeViewPromotionChanges(IEnumerable<Promotion> promotions);
}
