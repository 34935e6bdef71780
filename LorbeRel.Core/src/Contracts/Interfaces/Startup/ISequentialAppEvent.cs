namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Makes a step run in sequence; higher weights run earlier.
/// </summary>
public interface ISequentialAppEvent
{
    int Weight { get; }
}
