namespace LorbeRel.Application.UIServices.Shell.Startup;

/// <summary>
/// Views processor execution modes.
/// </summary>
public enum ExecutionType
{
    /// <summary>
    /// Process all provided <see cref="IStartupViewHandler">handlers</see> in all cases.
    /// </summary>
    Always,

    /// <summary>
    /// Process handlers only when the application is started.
    /// </summary>
    Startup,

    /// <summary>
    /// Process handlers after logout.
    /// </summary>
    AfterLogout
}
