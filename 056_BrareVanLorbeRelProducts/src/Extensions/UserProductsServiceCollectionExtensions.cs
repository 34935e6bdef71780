using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Products.Api.Providers;
using BrareVan.LorbeRel.Products.UserProducts;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Products.Extensions;

public static class UserProductsServiceCollectionExtensions
{
    /// <summary>
    /// The user's product statuses from the products API and the states built from them: the user
    /// bundle state and the password manager subscription state of the product hub.
    /// </summary>
    public static IServiceCollection AddUserProducts(this IServiceCollection services) => services
        .AddAsSelfAndImplementedInterfaces<UserProductStatusProvider>()
        .AddAsSelfAndImplementedInterfaces<UserProductStatusChecker>()
        .AddAsSelfAndImplementedInterfaces<UserBundleStateProvider>()
        .AddAsSelfAndImplementedInterfaces<UserBundleStatusChecker>()
        .AddAsSelfAndImplementedInterfaces<EvriLixSubscriptionState>();
}
