/*
 * Describes one rolling log file: the sources it accepts, its minimum level, its size and
 * retention limits, and whether writes go through an async wrapper. Build first adds exclusion
 * filters to the configuration it receives, namely the MemoryLogger source and every Exclude
 * predicate. It then attaches a sub-logger that applies the level and inclusion filter and writes
 * to the file under the root path. WithFileName must be called before Build, while every other
 * setting has a default. AsFinal lets FileConfigurationExtensions subtract this file's sources
 * from its siblings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Logging.Filtering;
using BrareVan.Infrastructure.Logging.Templates;
using Serilog;
using Serilog.Configuration;
using Serilog.Events;
using Serilog.Filters;
using Serilog.Formatting;

namespace BrareVan.Infrastructure.Logging.File;

public class FileConfiguration
{
    /// <summary>
    /// 10 &lt;&lt; 20 is 10 × 1,048,576 = 10,485,760 bytes.
    /// </summary>
    private const long DefaultFileSizeLimitBytes = 10 << 20; // 10 MB
    private const string FileExtension = ".log";

    private readonly List<Func<LogEvent, bool>> _exclusions = [];
    private readonly List<Func<LogEvent, bool>> _inclusions = [];
    private readonly ITextFormatter _formatter = LogMessageTemplate.Instance;

    private LogLevel? _level;
    private string? _fileName;
    private long _fileSizeFileLimitInBytes = DefaultFileSizeLimitBytes;
    /// <summary>
    /// Seven files are kept unless LimitRetainedFiles changes it.
    /// </summary>
    private int _numberOfFilesToRetain = 7;
    private bool _withoutBatching;

    internal bool IsFinal { get; private set; }

    public FileConfiguration FromSource(string pattern)
    {
        _inclusions.Add(Matching.FromSource(pattern));
        return this;
    }

    public FileConfiguration WithFileName(string fileName)
    {
        // For example, "app" becomes "app-.log". Daily rolling then places the period stamp
        // between the dash and the extension.
        _fileName = fileName + "-" + FileExtension;
        return this;
    }

    public FileConfiguration WithLevel(LogLevel level)
    {
        _level = level;
        return this;
    }

    public FileConfiguration LimitFileSize(long fileLimitInBytes)
    {
        _fileSizeFileLimitInBytes = fileLimitInBytes;
        return this;
    }

    public FileConfiguration LimitRetainedFiles(int numberOfFilesToRetain)
    {
        _numberOfFilesToRetain = numberOfFilesToRetain;
        return this;
    }

    public FileConfiguration AsFinal()
    {
        IsFinal = true;
        return this;
    }

    public FileConfiguration WithoutBatching()
    {
        _withoutBatching = true;
        return this;
    }

    public FileConfiguration Exclude(Func<LogEvent, bool> exclusionPredicate)
    {
        _exclusions.Add(exclusionPredicate);
        return this;
    }

    /// <summary>
    /// Returns the live list, which ExcludeFinalSinks reads for final configurations.
    /// </summary>
    public IEnumerable<Func<LogEvent, bool>> GetInclusions()
    {
        return _inclusions;
    }

    public void Build(LoggerConfiguration configuration, string rootPath)
    {
        // Throws when WithFileName was never called.
        if (_fileName == null)
        {
            throw new ArgumentNullException(nameof(_fileName));
        }

        // These exclusions go on the configuration passed in, which FilesConfiguration supplies as
        // this file's own sub-logger. They therefore run before the level and inclusion checks
        // below.
        configuration.Filter.ByExcluding(Matching.FromSource("MemoryLogger"));
        foreach (var exclusionPredicate in _exclusions)
        {
            configuration.Filter.ByExcluding(exclusionPredicate);
        }

        configuration.WriteTo.Logger(fileLogger =>
        {
            if (_level.HasValue)
            {
                fileLogger.MinimumLevel.Is(_level.Value.ToLogEventLevel());
            }

            // With no inclusions, events from every source pass to the file.
            if (_inclusions.Count != 0)
            {
                var combinedFilter = new CombinedFilter();
                foreach (var predicate in _inclusions)
                {
                    combinedFilter.With(predicate);
                }

                fileLogger.Filter.With(combinedFilter);
            }

            var fileName = Path.Combine(rootPath, _fileName);
            // Without batching, each write reaches the file synchronously on the logging thread.
            // Otherwise it goes through Serilog's async buffer.
            if (_withoutBatching)
            {
                ConfigureFileSink(fileLogger.WriteTo, fileName);
                return;
            }

            fileLogger.WriteTo.Async(sink => ConfigureFileSink(sink, fileName));
        });
    }

    private void ConfigureFileSink(LoggerSinkConfiguration writeTo, string fileName)
    {
        // A new file starts each day and whenever the size limit is reached, and files beyond the
        // retention count are deleted. The shared flag lets several processes write to the same
        // file.
        writeTo.File(
            _formatter,
            fileName,
            fileSizeLimitBytes: _fileSizeFileLimitInBytes,
            rollingInterval: RollingInterval.Day,
            rollOnFileSizeLimit: true,
            retainedFileCountLimit: _numberOfFilesToRetain,
            shared: true);
    }
}
