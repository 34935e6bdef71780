/*
 * Contract for reading the user's current product bundle state on demand.
 */
namespace BrareVan.LorbeRel.Products.Contracts.UserProducts
{
    public interface IUserBundleStateProvider
    {
        UserBundleState GetState();
    }
}
