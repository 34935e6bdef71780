/*
 * Contract for opening the login or register browser, plus a login retry that takes no
 * cancellation token.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface IAuthenticationFlowService
{
    Task OpenLoginBrowser(CancellationToken cancellationToken);

    Task RetryOpenLoginBrowser();

    Task OpenRegisterBrowser(CancellationToken cancellationToken);
}
