/*
 * Error codes for a folder download, where None (0) means no error and every value is pinned to an
 * explicit number.
 */
namespace BrareVan.DalroFen.Core
{
    public enum FolderDownloadError
    {
        None = 0,
        PathNotFound = 1,
        ZeroFiles = 2,
        TooManyFiles = 3,
        PathTooDeep = 4,
        SymbolicLink = 5,
        PeerHasInvalidIp = 6,
        DalroFenNotStarted = 7,
        FileNameOrPathTooLong = 8,
    }
}
