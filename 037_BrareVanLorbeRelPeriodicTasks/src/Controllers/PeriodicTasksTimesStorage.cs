using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using System.Text.Json;

namespace BrareVan.LorbeRel.PeriodicTasks.Controllers;

/// <summary>
/// Stores elapsed time between Periodic task invokes.
/// </summary>
internal class PeriodicTasksTimesStorage : ITimesStorage
{
    private const string TimesFileName = "periodic-task-times.json";
    private PeriodicTasksTimesCollection? _times;
    private readonly object _lock;
    private readonly ILogger _logger;

    /// <summary>
    /// Initializes instance by using file system as a storage.
    /// </summary>
    /// <param name="outputDirectory">Directory where elapsed time information should be stored.</param>
    /// <param name="logger">Logger instance.</param>
    public PeriodicTasksTimesStorage(
        string outputDirectory,
        ILogger logger)
    {
        FileName = BuildFileName(outputDirectory);
        _lock = new object();
        _logger = logger;
    }

    /// <summary>
    /// File name where elapsed times are stored as JSON.
    /// </summary>
    private string FileName { get; }

    /// <summary>
    /// Reads all times from file system and deserializes them to <see cref="IDictionary{TKey,TValue}"/> type.
    /// If elapsed time information is not written yet - returns empty collection.
    /// </summary>
    /// <returns>Periodic task execution times.</returns>
    public IDictionary<Guid, DateTime> GetPeriodicTasksTimes()
    {
        // Checked outside the lock so later reads are fast. Once loaded, the collection is cached
        // for the life of the instance and the file is never read again.
        if (_times is not null)
        {
            return _times;
        }

        lock (_lock)
        {
            try
            {
                if (!string.IsNullOrEmpty(FileName) && File.Exists(FileName))
                {
                    // If reading fails, the cause is logged and an empty collection is used. The
                    // next write then overwrites the file.
                    _times = ReadTimes(FileName);
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error while reading times from times storage file.");
            }

            return _times ??= new PeriodicTasksTimesCollection();
        }
    }

    /// <summary>
    /// Updates dictionary with elapsed time information and writes it to file system as a JSON.
    /// </summary>
    /// <param name="timeId">Job identifier</param>
    /// <param name="time">Last execution time</param>
    public void UpdateTime(Guid timeId, DateTime time)
    {
        // The same lock guards the lazy load. C# locks are reentrant, so the nested
        // GetPeriodicTasksTimes call does not deadlock.
        lock (_lock)
        {
            try
            {
                var times = GetPeriodicTasksTimes();
                if (times.ContainsKey(timeId))
                {
                    _logger.LogDebug("Removing persisted task {TimeId}", timeId);
                    // Remove and then Add acts as an upsert. The whole collection is written out
                    // each time.
                    times.Remove(timeId);
                }

                _logger.LogDebug("Adding persisted task {TimeId}", timeId);
                times.Add(timeId, time);
                WriteTimes(times, FileName);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error while writing times from times storage file.");
            }
        }
    }

    /// <summary>
    /// Creates a file name for the information will be written to.
    /// </summary>
    /// <param name="outputDirectory">File output directory.</param>
    /// <returns>Full file path.</returns>
    private static string BuildFileName(string outputDirectory)
    {
        if (!string.IsNullOrEmpty(outputDirectory))
        {
            return Path.Join(outputDirectory, TimesFileName);
        }

        return string.Empty;
    }

    /// <summary>
    /// Writes periodic task elapsed times file system.
    /// </summary>
    /// <param name="times">Elapsed time information.</param>
    /// <param name="fileName">Target file name.</param>
    private static void WriteTimes(IDictionary<Guid, DateTime> times, string fileName)
    {
        // FileMode.Create truncates the file, so the file always holds the full current
        // collection.
        using var file = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
        JsonSerializer.Serialize(file, times, SourceGenerationContext.Default.PeriodicTasksTimesCollection);
    }

    /// <summary>
    /// Reads and JSON deserializes periodic task elapsed information to <see cref="IDictionary{TKey,TValue}"/>
    /// instance.
    /// </summary>
    /// <param name="fileName">Target file name.</param>
    /// <returns>Deserialized file contents as <see cref="IDictionary{TKey,TValue}"/> instance.</returns>
    private static PeriodicTasksTimesCollection ReadTimes(string fileName)
    {
        using var file = File.OpenRead(fileName);
        // A file containing JSON null would yield null here. GetPeriodicTasksTimes then falls back
        // to an empty collection.
        return JsonSerializer.Deserialize(file, SourceGenerationContext.Default.PeriodicTasksTimesCollection)!;
    }
}
