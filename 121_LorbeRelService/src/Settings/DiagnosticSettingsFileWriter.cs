/*
 * Wraps another settings file writer and passes each write through unchanged unless SQLite reports
 * that the database file cannot be opened. Both Write overloads run through Execute, which returns
 * the inner writer's row count as is. On a CannotOpen error it probes the path and builds a
 * SettingsDatabaseOpenException that carries the probe text and the original error. It logs that
 * exception and throws it. Any other exception reaches the caller untouched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Ipc.Write;
using BrareVan.Infrastructure.Settings.Sqlite.Models;
using LorbeRel.Service.Settings.Diagnostics;
using SQLite;

namespace LorbeRel.Service.Settings;

/// <summary>
/// Decorator over <see cref="ISettingsFileWriter"/> that probes the database path on
/// SQLITE_CANTOPEN failures, then rethrows a <see cref="SettingsDatabaseOpenException"/>
/// enriched with that probe.
/// </summary>
internal sealed class DiagnosticSettingsFileWriter : ISettingsFileWriter
{
    private readonly ISettingsFileWriter _inner;
    private readonly ILogger<DiagnosticSettingsFileWriter> _logger;

    public DiagnosticSettingsFileWriter(ISettingsFileWriter inner, ILogger<DiagnosticSettingsFileWriter> logger)
    {
        _inner = inner;
        _logger = logger;
    }

    [Obsolete("Use overload with SettingsRow[]")]
    public int Write(IDictionary<string, string> keys, string path)
        => Execute(() => _inner.Write(keys, path), path);

    public int Write(SettingsRow[] values, string path)
        => Execute(() => _inner.Write(values, path), path);

    /// <summary>
    /// The exception filter is checked before the stack unwinds, so SQLite errors with any other
    /// result code, and all non-SQLite exceptions, propagate with their original stack trace.
    /// </summary>
    private int Execute(Func<int> write, string path)
    {
        try
        {
            return write();
        }
        catch (SQLiteException ex) when (ex.Result == SQLite3.Result.CannotOpen)
        {
            var probe = SqliteOpenDiagnostics.Probe(path);
            // SetCurrentStackTrace records the current stack on the new exception before it is
            // thrown, so the logged report already contains a stack trace.
            var enriched = ExceptionDispatchInfo.SetCurrentStackTrace(
                new SettingsDatabaseOpenException(path, probe, ex));
            _logger.LogErrorReport(enriched, "Could not open settings database file: {Path}", path);
            throw enriched;
        }
    }
}

internal sealed class SettingsDatabaseOpenException : Exception
{
    /// <summary>
    /// The probe details are appended after the path, and the original SQLiteException is kept as
    /// InnerException.
    /// </summary>
    public SettingsDatabaseOpenException(string path, string details, Exception innerException)
        : base($"Could not open settings database file: {path}. {details}", innerException)
    {
    }
}
