namespace LorbeRel.Core.Models.Vpn;

public interface ISessionLimitNotificationService
{
    Task ShowSessionLimitReachedNotification(CancellationToken ct);

    Task CloseSessionLimitReachedNotification(CancellationToken ct);
}
