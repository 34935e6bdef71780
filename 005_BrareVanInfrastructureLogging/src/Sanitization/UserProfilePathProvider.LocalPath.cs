using System.IO;
using System.Management;

namespace BrareVan.Infrastructure.Logging.Sanitization;

internal static partial class UserProfilePathProvider
{
    /// <summary>
    /// The profile folder's name as a whole path segment: "C:\Users\bob" gives "\bob\".
    /// </summary>
    private static string GetLocalPath(ManagementBaseObject profile) =>
        EscapedName(Path.GetFileName(((string)profile["LocalPath"]).TrimEnd('\\')));
}
