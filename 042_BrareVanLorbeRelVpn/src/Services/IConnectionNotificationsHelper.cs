using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

namespace BrareVan.LorbeRel.Vpn.Services;

public interface IConnectionNotificationsHelper
{
    void ShowNotificationForCouldNotConnect(ServerStatus? status = null);
}
