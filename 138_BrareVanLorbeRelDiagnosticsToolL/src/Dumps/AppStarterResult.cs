/*
 * Wraps a launch outcome whose enum values mirror raw process exit codes: -1, 0, 1 and 2.
 */
namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public enum AppExitCodes
{
    Failed = -1,
    Exited = 0,
    UnexpectedExit,
    ActivatedAndExited
}

public class AppStarterResult
{
    public AppExitCodes Code { get; }

    public AppStarterResult(AppExitCodes exitCode)
    {
        Code = exitCode;
    }
}
