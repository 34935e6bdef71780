/*
 * Waits for the first file in a folder whose name passes a filter. It turns FileSystemWatcher
 * events into a task that also ends as cancelled when the token is cancelled.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DirectoryWatcher
{
    private readonly Func<FileSystemWatcher> _watcherFactory = () => new FileSystemWatcher();

    public void EnsureDirectoryExist(string directory)
    {
        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
    }

    public Task<FileResult> WatchUntilFileCreated(string directory, Func<string, bool> fileFilter,
        CancellationToken token)
    {
        var tcs = new TaskCompletionSource<FileResult>();

        // If the token is already cancelled, the callback runs at once and the task is returned
        // cancelled.
        token.Register(() =>
        {
            tcs.TrySetCanceled();
        });

        var watcher = _watcherFactory();
        watcher.Path = directory;
        watcher.Created += (s, e) =>
        {
            // e.Name is relative to the watched folder. Later matches are ignored because the task
            // can complete only once.
            if (fileFilter(e.Name))
            {
                tcs.TrySetResult(new FileResult(e.FullPath));
            }
        };

        try
        {
            watcher.EnableRaisingEvents = true;
        }
        catch (Exception ex)
        {
            tcs.SetException(ex);
        }

        return tcs.Task;
    }
}
