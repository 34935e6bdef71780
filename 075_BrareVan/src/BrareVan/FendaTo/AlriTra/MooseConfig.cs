/*
 * Exposes the native debuggerapp configuration calls behind IMooseConfig, and each method forwards
 * its arguments straight to one static Debuggerapp call. The class keeps no fields, so all state
 * lives on the native side and every instance reaches the same native state. Calls that report a
 * status are mapped through AnalyticsResultHelper.ParseResult, the same mapping DebuggerInit uses
 * for deinit. The rest return the native value as is, or nothing.
 */
using System.Collections.Generic;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.AlriTra.Interfaces;
using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra;

/// <summary>
/// Provides configuration interaction for moose.
/// </summary>
public class MooseConfig : IMooseConfig
{
    /// <inheritdoc />
    public BridaLiaAnalyticsResult DisableCommandsQueuing()
    {
        // The status goes through ParseResult, so the caller sees a BridaLiaAnalyticsResult, not
        // the native code.
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappDisable());
    }

    /// <inheritdoc />
    public List<string> DrainQueue()
    {
        // The list from the native binding is handed back directly, with no copy made here.
        return Debuggerapp.MooseDebuggerappDrainQueue();
    }

    /// <inheritdoc />
    public void EnableCommandsQueuing()
    {
        // This returns nothing, so a caller cannot tell from this call whether re-enabling took
        // effect.
        Debuggerapp.MooseDebuggerappEnable();
    }

    /// <inheritdoc />
    public bool FetchContextBoolean(string path)
    {
        // Each FetchContext method passes the path unchanged and returns the native value, with no
        // type check or conversion here.
        return Debuggerapp.MooseDebuggerappFetchContextBoolean(path);
    }

    /// <inheritdoc />
    public string FetchContextEnum(string path, string enumName)
    {
        return Debuggerapp.MooseDebuggerappFetchContextEnum(path, enumName);
    }

    /// <inheritdoc />
    public float FetchContextFloat(string path)
    {
        return Debuggerapp.MooseDebuggerappFetchContextFloat(path);
    }

    /// <inheritdoc />
    public int FetchContextInteger(string path)
    {
        return Debuggerapp.MooseDebuggerappFetchContextInteger(path);
    }

    /// <inheritdoc />
    public long FetchContextLong(string path)
    {
        return Debuggerapp.MooseDebuggerappFetchContextLong(path);
    }

    /// <inheritdoc />
    public string FetchContextString(string path)
    {
        return Debuggerapp.MooseDebuggerappFetchContextString(path);
    }

    /// <inheritdoc />
    public string GetDeveloperContextKey()
    {
        return Debuggerapp.MooseDebuggerappGetDeveloperContextKey();
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult ResumePersistence()
    {
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappResumePersistence());
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult SetBatchingCountLimit(uint limit)
    {
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappSetBatchingCountLimit(limit));
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult SetBatchingIntervalMillis(uint interval)
    {
        // The interval is a uint of milliseconds, which caps it at 4,294,967,295 ms, about 49.7
        // days.
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappSetBatchingIntervalMillis(interval));
    }

    /// <inheritdoc />
    public void SetDeveloperEventContextBool(string path, bool value)
    {
        // The typed context setters map one to one onto native calls and return no status.
        Debuggerapp.MooseDebuggerappSetDeveloperEventContextBool(path, value);
    }

    /// <inheritdoc />
    public void SetDeveloperEventContextFloat(string path, float value)
    {
        Debuggerapp.MooseDebuggerappSetDeveloperEventContextFloat(path, value);
    }

    /// <inheritdoc />
    public void SetDeveloperEventContextInt(string path, int value)
    {
        Debuggerapp.MooseDebuggerappSetDeveloperEventContextInt(path, value);
    }

    /// <inheritdoc />
    public void SetDeveloperEventContextLong(string path, long value)
    {
        Debuggerapp.MooseDebuggerappSetDeveloperEventContextLong(path, value);
    }

    /// <inheritdoc />
    public void SetDeveloperEventContextString(string path, string value)
    {
        Debuggerapp.MooseDebuggerappSetDeveloperEventContextString(path, value);
    }

    /// <inheritdoc />
    public void SetTemporaryFileDirectory(string path)
    {
        Debuggerapp.MooseDebuggerappSetTemporaryFileDirectory(path);
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult SuspendPersistence(uint queueSize)
    {
        // queueSize is passed through unchanged, and the native status is mapped like the other
        // persistence call.
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappSuspendPersistence(queueSize));
    }

    /// <inheritdoc />
    public void TestOnlySetSelfAnalyticsInterval(ulong interval)
    {
        Debuggerapp.MooseDebuggerappTestOnlySetSelfAnalyticsInterval(interval);
    }

    /// <inheritdoc />
    public BridaLiaAnalyticsResult SetConfig(string config)
    {
        // The string is passed verbatim; no JSON parsing or validation happens here.
        return AnalyticsResultHelper.ParseResult(Debuggerapp.MooseDebuggerappSetConfig(config));
    }
}
