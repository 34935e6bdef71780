namespace BrareVan.TelriRen.Shared.Models;

/// <summary>
/// Outcome of one installation; the aliases are the names the installers use for the same outcome.
/// </summary>
public enum ExitCode
{
    Success,
    Failed,
    Cancelled,
    NothingToDo,
    Successful = Success,
    Ok = Success,
    Failure = Failed,
    GeneralError = Failed,
    UserCanceled = Cancelled,
}
