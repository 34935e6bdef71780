namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Marks a class that takes part in the application's startup and shutdown steps.
/// </summary>
public interface IAppEvent
{
}
