/*
 * Loads the list of user profile paths once per process and caches it, using double-checked
 * locking. The list comes from a WMI query of Win32_UserProfile, passing each result through
 * GetLocalPath. If that query throws anything, the list falls back to the current user name
 * wrapped in backslashes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace BrareVan.Infrastructure.Logging.Sanitization;

internal static partial class UserProfilePathProvider
{
    private static string[]? _userProfilePaths;

    private static readonly object _lock = new();

    public static string[] GetPaths()
    {
        // After the first load, reads return here without taking the lock.
        if (_userProfilePaths is not null)
        {
            return _userProfilePaths;
        }

        lock (_lock)
        {
            if (_userProfilePaths is not null)
            {
                return _userProfilePaths;
            }

            // Whatever is stored, even an empty array, is kept for the life of the process and
            // never refreshed.
            _userProfilePaths = RetrieveUserProfilePaths();
            return _userProfilePaths;
        }
    }

    private static string[] RetrieveUserProfilePaths()
    {
        try
        {
            // ToArray drains the lazy iterator, so WMI failures surface inside this try rather
            // than later in callers.
            return QueryUserProfilePaths().ToArray();
        }
        catch
        {
            // For a user name U, the single entry is \U\, which matches only that name as a whole
            // path segment.
            return [EscapedName(Environment.UserName)];
        }
    }

    private static string EscapedName(string userName) => $"\\{userName}\\";

    private static IEnumerable<string> QueryUserProfilePaths()
    {
        var query = "SELECT LocalPath FROM Win32_UserProfile";
        var searcher = new ManagementObjectSearcher(query);
        using var collection = searcher.Get();
        using var enumerator = collection.GetEnumerator();
        while (enumerator.MoveNext())
        {
            yield return GetLocalPath(enumerator.Current);
        }
    }
}
