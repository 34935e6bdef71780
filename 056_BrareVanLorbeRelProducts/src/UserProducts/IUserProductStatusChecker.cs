namespace BrareVan.LorbeRel.Products.UserProducts;

internal interface IUserProductStatusChecker
{
    /// <summary>
    /// Fetches the product statuses and publishes them as UserProductsUpdated.
    /// </summary>
    Task UpdateUserProductStatus(CancellationToken ct);
}
