/*
 * Sets typed developer event context values at string paths and sends debugger log and
 * caught-exception events. Both send methods take a JSON value, a list of developer context paths
 * and an optional debug JSON that defaults to an empty string. GetContextKey returns a string key.
 */
using System.Collections.Generic;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaDeveloperEvents
{
    public void SetEventContextBool(string path, bool value);
    public void SetEventContextFloat(string path, float value);
    public void SetEventContextInt(string path, int value);
    public void SetEventContextLong(string path, long value);
    public void SetEventContextString(string path, string value);

    [System.Obsolete("Use IDeveloperAnalytics. Will be removed after all events are migrated.")]
    public void SendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "");
    
    [System.Obsolete("Use IDeveloperAnalytics. Will be removed after all events are migrated.")]
    public void SendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths,
        string debugJson = "");
    public string GetContextKey();
}
