/*
 * Contract for checking login, subscription history and email synchronously, and whether the user
 * may connect asynchronously, with UserMeetsAllCriteriaToConnect running a parameterised check.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IConnectionPermissionChecker
{
    bool IsUserLoggedIn();

    Task<bool> IsUserAllowedToConnect();

    bool IsNeverSubscribedUser();
    string GetUsersEmail();

    Task<bool> UserMeetsAllCriteriaToConnect(ConnectionPermissionCheckerParameters parameters);
}
