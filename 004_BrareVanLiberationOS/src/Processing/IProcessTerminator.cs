using System.Threading.Tasks;

namespace BrareVan.Liberation.OS.Processing;

/// <summary>
/// Ends applications either by plain name or by an AppInfo description; each overload has a
/// synchronous and an awaitable form.
/// </summary>
public interface IProcessTerminator
{
    /// <summary>
    /// Attempts to terminate an application
    /// </summary>
    /// <param name="name">Name of the application</param>
    void Terminate(string name);

    /// <summary>
    /// Attempts to terminate an application
    /// </summary>
    /// <param name="appInfo">Structure containing information related to the app being terminated</param>
    void Terminate(AppInfo appInfo);

    /// <summary>
    /// Attempts to terminate an application asynchronous
    /// </summary>
    /// <param name="name">Name of the application</param>
    /// <returns>An awaitable task for the termination</returns>
    Task TerminateAsync(string name);

    /// <summary>
    /// Attempts to terminate an application asynchronous
    /// </summary>
    /// <param name="appInfo">Structure containing information related to the app being terminated</param>
    /// <returns>An awaitable task for the termination</returns>
    Task TerminateAsync(AppInfo appInfo);
}
