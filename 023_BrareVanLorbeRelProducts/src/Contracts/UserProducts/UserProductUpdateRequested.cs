/*
 * Empty record carrying no data; every instance equals every other instance.
 */
namespace BrareVan.LorbeRel.Products.Contracts.UserProducts
{
    public sealed record UserProductUpdateRequested;
}
