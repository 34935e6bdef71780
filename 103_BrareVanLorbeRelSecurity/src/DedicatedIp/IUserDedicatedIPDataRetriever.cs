/*
 * Declares an asynchronous fetch of the current user's dedicated IP update data.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.DedicatedIp;

public interface IUserDedicatedIPDataRetriever
{
    Task<DedicatedIPDataResult> GetCurrentUserDedicatedIPUpdateData();
}
