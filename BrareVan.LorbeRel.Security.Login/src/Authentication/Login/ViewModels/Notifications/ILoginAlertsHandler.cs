/*
 * Contract to subscribe to and unsubscribe from errors and to show pending ones.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels.Notifications;

public interface ILoginAlertsHandler
{
    Task SubscribeToErrors();
    Task UnsubscribeToErrors();
    Task ShowPendingErrors();
}
