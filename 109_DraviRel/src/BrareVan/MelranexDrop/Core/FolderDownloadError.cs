/*
 * Lists the reasons a folder download can be refused, with None meaning no error.
 */
using BrareVan.MelranexDrop.Utilities;

#nullable enable

namespace BrareVan.MelranexDrop.Core;

public enum FolderDownloadError
{
    None,
    PathNotFound,
    ZeroFiles,
    TooManyFiles,
    PathTooDeep,
    SymbolicLink,
    PeerHasInvalidIp,
    MelranexDropNotStarted,
    FileNameOrPathTooLong,
}
