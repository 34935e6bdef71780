/*
 * Exposes whether network polling for login is currently running.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface ILoginNetworkStateHandler
{
    bool IsPollingForNetwork { get; }
}
