using DraviRel.MelranexDrop.Client.Utilities;

#nullable enable

namespace DraviRel.MelranexDrop.Client.Core;

/// <summary>
/// None means the folder passed all checks.
/// </summary>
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
