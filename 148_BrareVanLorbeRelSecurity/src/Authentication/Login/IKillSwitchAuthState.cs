/*
 * Contract for querying and disabling the internet kill switch asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface IKillSwitchAuthState
{
    Task DisableKillSwitch();

    Task<bool> IsInternetKillSwitchEnabled();
}
