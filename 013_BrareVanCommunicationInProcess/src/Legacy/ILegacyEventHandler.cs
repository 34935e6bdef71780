using MediatR;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Handler of events published through ILegacyEventFacade.PublishLegacy (MediatR notifications).
/// </summary>
public interface ILegacyEventHandler<in T> : INotificationHandler<T> where T : INotification
{
}
