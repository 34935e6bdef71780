/*
 * Event payload wrapping one MeshnetError. A null error is rejected with ArgumentNullException.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet;

public sealed class MeshnetErrorOccurredEventArgs : EventArgs
{
    public MeshnetError ManagerError { get; }

    public MeshnetErrorOccurredEventArgs(MeshnetError managerError)
    {
        ArgumentNullException.ThrowIfNull(managerError);
        ManagerError = managerError;
    }
}
