// Stands in for the ntdll calls (NtOpenFile, NtQueryDirectoryFile, NtSetInformationFile) under 004's
// ReparsePointAwareDeleter off Windows: deletes through System.IO; a link is removed itself and never walked.
namespace BrareVan.Liberation.OS.FileSystem;

using System.IO;

internal static class StandInDeleter
{
    public static long DeleteDirectoryRecursively(string path)
    {
        var directory = new DirectoryInfo(path);
        long removedCount = 1;
        if (directory.LinkTarget is null)
        {
            foreach (var entry in directory.EnumerateFileSystemInfos())
            {
                if (entry is DirectoryInfo subDirectory)
                {
                    removedCount += DeleteDirectoryRecursively(subDirectory.FullName);
                    continue;
                }

                entry.Delete();
                removedCount++;
            }
        }

        directory.Delete();
        return removedCount;
    }
}
