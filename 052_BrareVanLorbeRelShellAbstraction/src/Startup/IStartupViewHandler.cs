using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Startup;

/// <summary>
/// Startup view handler, that defines base methods for startup view handling behavior
/// </summary>
public interface IStartupViewHandler
{
    /// <summary>
    /// Executes starup view handler
    /// Scenario:
    /// - after application start, before main window activation
    /// - after auth, when user is authenticated, before main window activation
    /// - on logout, before main window activation
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>True, if handler is required to open main window, otherwise - false</returns>
    Task<bool> Execute(CancellationToken cancellationToken);
}
