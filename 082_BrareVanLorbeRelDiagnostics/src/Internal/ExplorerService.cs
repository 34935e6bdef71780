/*
 * Opens a folder in Windows Explorer by starting explorer.exe with the "open" verb on a
 * thread-pool task.
 */
using System.Diagnostics;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.LorbeRel.Diagnostics.Internal;

public static class ExplorerService
{
    private const string ExplorerExecutable = "explorer.exe";
    private const string OpenVerb = "open";

    public static void OpenDirectory(string directory)
    {
        // The task is discarded, so the caller returns at once and never sees whether the start
        // succeeded.
        _ = Task.Run(() => new ProcessStarter().Start(new ProcessStartInfo
        {
            FileName = ExplorerExecutable,
            UseShellExecute = true,
            Arguments = directory,
            Verb = OpenVerb
        }));
    }
}
