/*
 * Pairs login and registration operations that report their outcomes through the same LoginResult
 * type, unlike IIdentityResolver, whose operations return nothing.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface ILoginProcessor
{
    Task<LoginResult> ResolveLogin();
    Task<LoginResult> ResolveRegistration();
}
