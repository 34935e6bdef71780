using System.Collections.Generic;
using System.Runtime.InteropServices;
using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra;

/// <summary>
/// The tracker calls of DebuggerInit and DebuggerEvents: the native moosedebuggerapp when it can be
/// loaded, otherwise the file-recording stand-in.
/// </summary>
internal static class DebuggerTracker
{
    private static readonly bool _native = NativeLibrary.TryLoad("moosedebuggerapp", typeof(DebuggerTracker).Assembly, null, out _);

    public static uint MooseDebuggerappInit(string eventPath, bool prod, InitCallback init, ErrorListener error) =>
        _native ? Debuggerapp.MooseDebuggerappInit(eventPath, prod, init, error) : FileDebuggerTracker.Init(eventPath, prod, init, error);

    public static uint MooseDebuggerappDeinit() =>
        _native ? Debuggerapp.MooseDebuggerappDeinit() : FileDebuggerTracker.Deinit();

    public static uint MooseDebuggerappFlushChanges() =>
        _native ? Debuggerapp.MooseDebuggerappFlushChanges() : FileDebuggerTracker.Flush();

    public static uint DebuggerappSendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson = "") =>
        _native
            ? Debuggerapp.DebuggerappSendDebuggerLoggingLog(arbitraryJsonValue, developerContextPaths, debugJson)
            : FileDebuggerTracker.Record("log", arbitraryJsonValue, developerContextPaths, debugJson);

    public static uint DebuggerappSendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson = "") =>
        _native
            ? Debuggerapp.DebuggerappSendDebuggerExceptionHandlingCatchException(arbitraryJsonValue, developerContextPaths, debugJson)
            : FileDebuggerTracker.Record("exception", arbitraryJsonValue, developerContextPaths, debugJson);
}
