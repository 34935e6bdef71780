namespace LorbeRel.Core.Models.Vpn;

public interface ISessionLimitNotificationService
{
    Task ShowSessionLimitReachedNotification();

    Task CloseSessionLimitReachedNotification();
}
