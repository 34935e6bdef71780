/*
 * Immutable, value-compared snapshot of the user's bundle and its IsAppBilled flag.
 */
namespace BrareVan.LorbeRel.Products.Contracts.UserProducts
{
    public sealed record UserBundleState(UserProductBundle Bundle, bool IsAppBilled);
}
