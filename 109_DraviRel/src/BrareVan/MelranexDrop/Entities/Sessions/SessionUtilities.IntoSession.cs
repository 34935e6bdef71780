using System;
using BrareVan.MelranexDrop.Transfers;
using BrareVan.MelranexDrop.Utilities;

namespace BrareVan.MelranexDrop.Entities.Sessions;

public static partial class SessionUtilities
{
    /// <summary>
    /// The session of a transfer: its file tree under the peer's root, its direction, and the
    /// transfer's creation time (a Unix time in milliseconds).
    /// </summary>
    internal static Session IntoSession(this Transfer transfer) =>
        new(transfer.ID, transfer.BuildSessionRoot(), transfer.Type.IntoInOut(), StartSource.FromClient,
            transfer.Created.TimeStampToDateTime());
}
