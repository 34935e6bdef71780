namespace BrareVan.LorbeRel.Products.UserProducts;

internal interface IUserProductsStatusProvider
{
    /// <summary>
    /// The user's product statuses from the products API; null when the request failed.
    /// </summary>
    Task<UserProductStatus?> GetProductStatuses();
}
