/*
 * Event arguments that carry one MeshnetError to ErrorOccurred handlers. The constructor passes
 * the error through Guard.NotNull before storing it, and the property is read-only afterwards.
 */
using BrareVan.LorbeRel.Connection.Common.Meshnet.Enums;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.Common.Meshnet;

public sealed class MeshnetErrorOccurredEventArgs : System.EventArgs
{
    /// <summary>
    /// Represents an error of MeshnetManager
    /// </summary>
    public MeshnetError ManagerError { get; }

    public MeshnetErrorOccurredEventArgs(MeshnetError managerError)
    {
        Guard.NotNull(managerError, nameof(managerError));

        ManagerError = managerError;
    }
}
