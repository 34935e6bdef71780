/*
 * Immutable event payload that DebuggerInit.OnError builds from the native error callback,
 * carrying level, code, message and tracker error kind unchanged.
 */
using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra.Models;

public record DebuggerAnalyticsInitErrorArg
{
    public DebuggerAnalyticsInitErrorArg(uint level, int code, string message, TrackerError trackerError)
    {
        Level = level;
        Code = code;
        Message = message;
        TrackerError = trackerError;
    }

    public uint Level { get; }

    public int Code { get; }

    public string Message { get; } = string.Empty;

    public TrackerError TrackerError { get; }
}
