namespace LorbeRel.Core.Interfaces.ErrorHandling;

public static class CrashReportingExtensions
{
    /// <summary>
    /// Sends the exception with the additional information attached to its Data.
    /// </summary>
    public static Task SendException(this ICrashReporting crashReporting, Exception exception,
        IDictionary<string, object> additionalInfo, bool reuseIdentifier = false, bool useCortex = false)
    {
        foreach (var (key, value) in additionalInfo)
        {
            exception.Data[key] = value;
        }

        return crashReporting.SendException(exception, reuseIdentifier, useCortex);
    }

    /// <summary>
    /// The client form of the call: the client sends every report with its extra data as given.
    /// </summary>
    public static void SendException(this ICrashReportingClient crashReporting, Exception exception,
        Dictionary<string, object> additionalInfo, bool reuseIdentifier, bool useCortex) =>
        crashReporting.SendException(exception, additionalInfo);
}
