/*
 * Forwards developer-event context values and two debugger events straight to the static
 * moose.bridalia.Bridalia bindings, with no checks, conversion or state of its own. Each typed
 * setter stores one value under a caller-supplied path, and the two send methods pass a JSON
 * payload together with a list of context paths.
 */
using System.Collections.Generic;

namespace BrareVan.FendaTo.BridaLia;

public class BridaLiaDeveloperEvents : Interfaces.IBridaLiaDeveloperEvents
{
    /// <summary>
    /// Each of the five setters (bool, float, int, long, string) passes path and value through
    /// unchanged, so any handling of a null or empty path is left to the binding.
    /// </summary>
    public void SetEventContextBool(string path, bool value)
    {
        moose.bridalia.Bridalia.MooseBridaliaSetDeveloperEventContextBool(path, value);
    }

    public void SetEventContextFloat(string path, float value)
    {
        moose.bridalia.Bridalia.MooseBridaliaSetDeveloperEventContextFloat(path, value);
    }

    public void SetEventContextInt(string path, int value)
    {
        moose.bridalia.Bridalia.MooseBridaliaSetDeveloperEventContextInt(path, value);
    }

    public void SetEventContextLong(string path, long value)
    {
        moose.bridalia.Bridalia.MooseBridaliaSetDeveloperEventContextLong(path, value);
    }

    public void SetEventContextString(string path, string value)
    {
        moose.bridalia.Bridalia.MooseBridaliaSetDeveloperEventContextString(path, value);
    }

    [System.Obsolete("Use IDeveloperAnalytics. Will be removed after all events are migrated.")]
    public void SendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths,
        string debugJson = "")
    {
        moose.bridalia.Bridalia.BridaliaSendDebuggerExceptionHandlingCatchException(arbitraryJsonValue,
            developerContextPaths, debugJson);
    }

    [System.Obsolete("Use IDeveloperAnalytics. Will be removed after all events are migrated.")]
    public void SendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "")
    {
        moose.bridalia.Bridalia.BridaliaSendDebuggerLoggingLog(arbitraryJsonValue, developerContextPaths, debugJson);
    }

    /// <summary>
    /// Returns whatever key the binding reports on each call; the value is not cached here.
    /// </summary>
    public string GetContextKey()
    {
        return moose.bridalia.Bridalia.MooseBridaliaGetDeveloperContextKey();
    }
}
