namespace LorbeRel.Core.Contracts.Interfaces.Startup;

/// <summary>
/// Shutdown step. Older steps implement the overload without a token; the token overload then calls it.
/// </summary>
public interface IBeforeShutdown : IAppEvent
{
    Task OnBeforeShutdown(CancellationToken ct) => OnBeforeShutdown();

    Task OnBeforeShutdown() => Task.CompletedTask;
}
