namespace LorbeRel.Core.Interfaces.Settings;

public interface ISessionLimitHelpGuideLauncher
{
    Task OpenAfterDisconnecting(CancellationToken ct);
}
