/*
 * Carries the details of an initialization error: a level, a code, a message and the library's
 * TrackerError. All four are set once through the constructor and are read-only afterwards.
 */
namespace BrareVan.FendaTo.BridaLia.Models;

using moose.bridalia;

public class LorbeRelAnalyticsInitErrorArg
{
    public uint Level { get; }
    public int Code { get; }
    public string Message { get; } = string.Empty;
    public TrackerError TrackerError { get; }

    public LorbeRelAnalyticsInitErrorArg(uint level, int code, string message, TrackerError trackerError)
    {
        Level = level;
        Code = code;
        Message = message;
        TrackerError = trackerError;
    }
}
