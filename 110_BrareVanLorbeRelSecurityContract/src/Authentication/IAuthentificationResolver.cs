/*
 * Declares one asynchronous operation, ResolveAuthentication, which takes no arguments and reports
 * its outcome as an AuthenticationResult.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface IAuthentificationResolver
{
    Task<AuthenticationResult> ResolveAuthentication();
}
