namespace LorbeRel.Service.RestartOnDemand;

/// <summary>
/// RequestRestart records the request; ShouldRestart reports it later.
/// </summary>
public interface IServiceRestartOnDemand
{
    /// <summary>
    /// Saves the request to restart service
    /// </summary>
    void RequestRestart();

    bool ShouldRestart();
}
