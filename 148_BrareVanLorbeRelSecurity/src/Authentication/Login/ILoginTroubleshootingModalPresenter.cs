/*
 * Contract to show or update, close and query a login troubleshooting modal by status.
 */
using BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public interface ILoginTroubleshootingModalPresenter
{
    Task ShowModalOrUpdateModal(LoginStatus loginStatus);

    Task CloseModal();

    bool IsModalOpen();
}
