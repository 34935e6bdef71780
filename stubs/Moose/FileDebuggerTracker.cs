// Stand-in for the vendor's native `moosedebuggerapp` tracker (the lightweight analytics of 075),
// used when the native library can't be loaded. It records every event it is sent as one JSON line
// in "<event database path>.events.jsonl" instead of queueing it for upload. Result codes are the
// tracker's own (0 success, 2 not initiated, 3 already initiated, 8 storage error).
// Compiled into BrareVan.FendaTo.AlriTra (075) as a linked file; DebuggerTracker picks it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra;

internal static class FileDebuggerTracker
{
    private const uint Success = 0, NotInitiated = 2, AlreadyInitiated = 3, StorageError = 8;
    private static readonly object _lock = new();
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

    public static uint Record(string kind, string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson)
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
                    kind,
                    time = DateTimeOffset.UtcNow,
                    payload = JsonDocument.Parse(arbitraryJsonValue).RootElement,
                    contexts = developerContextPaths,
                    debug = debugJson,
                });
                File.AppendAllText(_eventsFile, line + Environment.NewLine);
                return Success;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or JsonException)
            {
                _errorListener?.OnError(TrackerError.SqLiteError, 1, (int)StorageError, e.Message);
                return StorageError;
            }
        }
    }
}
