/*
 * Declares an asynchronous, parameterless source of the combined status for both products.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct;

namespace BrareVan.LorbeRel.Security.Contracts.UserProduct
{
    public interface IUserProductsStatusProvider
    {
        Task<UserProductStatus> GetProductStatuses();
    }
}
