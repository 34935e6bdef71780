/*
 * Reads a file's four-part version number from its version resource. TryGetFileVersion only
 * accepts existing files with an executable-type extension and reports failure when no version is
 * set. GetFileVersion does no such checks.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public class FileVersionRetriever : IFileVersionRetriever
{
    private static readonly string[] _executableFiles = {
        ".exe",
        ".dll",
        ".sys"
    };

    private static readonly Lazy<Version> _nullVersion = new Lazy<Version>(() => new Version(0, 0, 0, 0));

    public bool TryGetFileVersion(string path, [NotNullWhen(true)] out Version? version)
    {
        // The extension test ignores case, so "App.DLL" passes and "notes.txt" fails.
        if (!File.Exists(path) ||
            !_executableFiles.Contains(Path.GetExtension(path), StringComparer.InvariantCultureIgnoreCase))
        {
            version = null;
            return false;
        }

        version = GetFileVersion(path);
        return version > _nullVersion.Value;
    }

    public Version GetFileVersion(string path)
    {
        return GetFileVersion(FileVersionInfo.GetVersionInfo(path));
    }

    private static Version GetFileVersion(FileVersionInfo fileVersionInfo)
    {
        return new Version(
            fileVersionInfo.FileMajorPart,
            fileVersionInfo.FileMinorPart,
            fileVersionInfo.FileBuildPart,
            fileVersionInfo.FilePrivatePart);
    }
}
