/*
 * Contract for starting and stopping login network polling.
 */
namespace BrareVan.LorbeRel.Security.Authentication.Login;
public interface ILoginNetworkPoller
{
    void Start();
    void Stop();
}
