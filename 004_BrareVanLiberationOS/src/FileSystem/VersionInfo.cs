/*
 * Reads a file's file and product versions from its version resource, returning null when the file
 * does not exist.
 */
namespace BrareVan.Liberation.OS.FileSystem;

using System;
using System.Diagnostics;
using System.IO;

public class VersionInfo
{
    public static Version? GetFileVersion(string filePath)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);

        // Built from the four numeric parts rather than the FileVersion string, which can carry
        // extra text.
        return new Version(fileVersionInfo.FileMajorPart, fileVersionInfo.FileMinorPart, fileVersionInfo.FileBuildPart, fileVersionInfo.FilePrivatePart);
    }

    public static Version? GetProductVersion(string filePath)
    {
        if (!File.Exists(filePath))
        {
            return null;
        }

        FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(filePath);

        return new Version(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart, fileVersionInfo.ProductBuildPart, fileVersionInfo.ProductPrivatePart);
    }
}
