using MediatR;

namespace BrareVan.Communication.InProcess;

/// <summary>
/// Base of every message published on the in-process bus.
/// </summary>
public interface IBaseEvent : INotification
{
}
