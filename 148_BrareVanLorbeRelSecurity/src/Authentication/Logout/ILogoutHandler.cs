/*
 * Contract for awaiting until logout has fully completed.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Logout;

public interface ILogoutHandler
{
    Task WaitForFullyLoggedOut();
}
