using System.Threading;
using System.Threading.Tasks;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.FendaTo.AlriTra.Interfaces;

/// <summary>
/// Init and DeInit share a gate, so they do not run at the same time.
/// </summary>
public interface IDebuggerInit
{
    /// <summary>
    /// Initializes Moose Debuggerapp.
    /// </summary>
    /// <param name="databasePath">Folder where data will be saved to and loaded from.</param>
    /// <param name="isProd">Whether it is the production environment.</param>
    /// <returns>Returns the result of the initialization.</returns>
    Task<BridaLiaAnalyticsResult> Init(string databasePath, bool isProd, CancellationToken token);

    /// <summary>
    /// Deinitializes Moose Debuggerapp.
    /// </summary>
    /// <returns>Returns the result of the deinitialization.</returns>
    BridaLiaAnalyticsResult DeInit();

    /// <summary>
    /// Flushes any pending data to disk.
    /// </summary>
    FlushChangesResult FlushChanges();
}
