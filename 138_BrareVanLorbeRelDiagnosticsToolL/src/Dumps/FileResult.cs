/*
 * Holds a file path found by the watcher and rejects a null or empty path when constructed.
 */
using System;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class FileResult
{
    public string Path { get; }

    public FileResult(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException(nameof(path));
        }

        Path = path;
    }
}
