namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// A message handled off the UI thread.
/// </summary>
public interface IEvent : IBaseEvent
{
}
