/*
 * Declares the single call that supplies the current PromotionState snapshot.
 */
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Interfaces;

internal interface IPromotionStateProvider
{
    PromotionState GetState();
}
