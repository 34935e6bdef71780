namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// A message handled on the UI thread.
/// </summary>
public interface IUiEvent : IBaseEvent
{
}
