namespace BrareVan.Infrastructure.Settings.IO;

/// <summary>
/// Watches a file (and its siblings named file + suffix pattern, e.g. "-*" for SQLite's -wal/-shm)
/// and raises <see cref="Changed"/> once a burst of changes has settled. Watcher and handler
/// errors are swallowed.
/// </summary>
public sealed class SafeThrottledFileWatcher : IDisposable
{
    private static readonly TimeSpan Throttle = TimeSpan.FromMilliseconds(200);

    private readonly FileSystemWatcher? _watcher;
    private readonly Timer _timer;

    public SafeThrottledFileWatcher(string path, string suffixPattern = "")
    {
        _timer = new Timer(_ => Raise());
        try
        {
            var fullPath = Path.GetFullPath(path);
            var directory = Path.GetDirectoryName(fullPath)!;
            Directory.CreateDirectory(directory);
            var fileName = Path.GetFileName(fullPath);
            _watcher = new FileSystemWatcher(directory) { NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size | NotifyFilters.FileName };
            _watcher.Filters.Add(fileName);
            if (!string.IsNullOrEmpty(suffixPattern))
            {
                _watcher.Filters.Add(fileName + suffixPattern);
            }

            _watcher.Changed += OnChanged;
            _watcher.Created += OnChanged;
            _watcher.Renamed += OnChanged;
            _watcher.EnableRaisingEvents = true;
        }
        catch
        {
            _watcher?.Dispose();
            _watcher = null;
        }
    }

    public event Action? Changed;

    private void OnChanged(object sender, FileSystemEventArgs e) => _timer.Change(Throttle, Timeout.InfiniteTimeSpan);

    private void Raise()
    {
        try
        {
            Changed?.Invoke();
        }
        catch
        {
            // a failing reload must not end the watcher
        }
    }

    public void Dispose()
    {
        _watcher?.Dispose();
        _timer.Dispose();
    }
}
