/*
 * Carries a fetched product status to in-process event handlers.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal record UserProductsUpdated(UserProductStatus UserProductStatus) : IBaseEvent, INotification;
