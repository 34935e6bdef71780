/*
 * Wraps file-system calls: existence checks, path joining, name extraction, pattern searches,
 * working-directory change and directory creation.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.AppHost.Core.Abstract.IO;

internal interface IIoWrapper
{
    bool PathExists(string path);

    string PathCombine(params string[] paths);

    /// <summary>
    /// The compiler treats the result as non-null whenever a non-null path is passed.
    /// </summary>
    [return: NotNullIfNotNull(nameof(path))]
    string? GetFileName(string? path);

    [return: NotNullIfNotNull(nameof(path))]
    string? GetFileNameWithoutExtension(string? path);

    string[] GetDirectories(string path, string searchPattern);

    string[] GetFiles(string path, string searchPattern);

    void SetWorkingDirectory(string path);

    void CreateDirectory(string path);
}
