using BrareVan.LorbeRel.Products.Contracts.UserProducts;

namespace BrareVan.LorbeRel.Products.UserProducts;

/// <summary>
/// The writing side of the user bundle state that IUserBundleStateProvider reads.
/// </summary>
internal interface IUserBundleStateSetter
{
    void SetBundle(UserProductBundle bundle);

    void SetIsAppBilled(bool isAppBilled);

    void ResetToDefaults();
}
