// Stand-in for the vendor's native `moosebridalia` tracker (the app analytics of 063), used when the
// native library can't be loaded. It keeps the tracker's context (path -> value) in memory and
// records every event it is sent as one JSON line, with the context at that moment, in
// "<event database path>.events.jsonl" instead of queueing it for upload. Result codes are the
// tracker's own (0 success, 2 not initiated, 3 already initiated, 8 storage error).
// Compiled into BrareVan.FendaTo.BridaLia (063) as a linked file; BridaliaTracker picks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Internal;

internal static class FileBridaliaTracker
{
    private const uint Success = 0, NotInitiated = 2, AlreadyInitiated = 3, StorageError = 8;
    private static readonly object _lock = new();
    private static readonly Dictionary<string, string> _context = new();
    private static string? _eventsFile;
    private static ErrorListener? _errorListener;

    public static uint Init(string eventPath, bool prod, InitCallback init, ErrorListener error)
    {
        lock (_lock)
        {
            if (_eventsFile != null)
            {
                return AlreadyInitiated;
            }

            _eventsFile = eventPath + ".events.jsonl";
            _errorListener = error;
        }

        // Like the native tracker, init completes through the callback on another thread.
        Task.Run(() => init.PostInit(InitResult.OkEmptyContext, 0, string.Empty));
        return Success;
    }

    public static uint Deinit()
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            _eventsFile = null;
            _errorListener = null;
            return Success;
        }
    }

    public static uint Flush()
    {
        lock (_lock)
        {
            return _eventsFile == null ? NotInitiated : Success;
        }
    }

    // A null value unsets the context path.
    public static uint SetContext(string path, string? value)
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            if (value == null)
            {
                _context.Remove(path);
            }
            else
            {
                _context[path] = value;
            }

            return Success;
        }
    }

    public static uint Record(string name, object parameters, string? debugJson)
    {
        lock (_lock)
        {
            if (_eventsFile == null)
            {
                return NotInitiated;
            }

            try
            {
                string line = JsonSerializer.Serialize(new
                {
                    name,
                    time = DateTimeOffset.UtcNow,
                    parameters,
                    context = _context,
                    debug = debugJson,
                });
                File.AppendAllText(_eventsFile, line + Environment.NewLine);
                return Success;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                _errorListener?.OnError(TrackerError.SqLiteError, 1, (int)StorageError, e.Message);
                return StorageError;
            }
        }
    }
}
