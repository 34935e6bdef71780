/*
 * Payload for PostInitError with the native code and message. Built parameterless, Code stays zero
 * and Message empty.
 */
namespace BrareVan.FendaTo.AlriTra.Models;

public record DebuggerAnalyticsPostInitErrorArg
{
    public DebuggerAnalyticsPostInitErrorArg()
    {
    }

    public DebuggerAnalyticsPostInitErrorArg(int code, string message) : this()
    {
        Code = code;
        Message = message;
    }

    public int Code { get; }

    public string Message { get; } = string.Empty;
}
