namespace LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// Marks an event that is part of the recorded user journey.
/// </summary>
public interface IUserJourneyEvent
{
}
