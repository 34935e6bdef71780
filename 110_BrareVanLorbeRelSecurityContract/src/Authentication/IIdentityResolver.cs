/*
 * Defines separate asynchronous login and registration operations, neither of which returns a
 * result value.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

public interface IIdentityResolver
{
    Task ResolveLogin();
    Task ResolveRegister();
}
