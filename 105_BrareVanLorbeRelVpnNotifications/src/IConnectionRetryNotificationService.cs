/*
 * Contract to show a retry notification and close it asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Notifications.Contracts;

public interface IConnectionRetryNotificationService
{
    void ShowRetryNotification();
    Task CloseRetryNotification();
}
