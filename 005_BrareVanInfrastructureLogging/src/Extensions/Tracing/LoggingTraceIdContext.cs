namespace BrareVan.Infrastructure.Logging.Extensions.Tracing;

/// <summary>
/// The trace id of the current logical flow. It lives in an AsyncLocal, so it flows into the tasks
/// started after it is set, and a value set inside a task does not leak back to its caller.
/// </summary>
public static class LoggingTraceIdContext
{
    private static readonly AsyncLocal<string?> _id = new();

    /// <summary>
    /// The current trace id, or an empty string when none is set.
    /// </summary>
    public static string Id => _id.Value ?? string.Empty;

    /// <summary>
    /// Starts a new trace unless one is already running. Returns whether a new id was set.
    /// </summary>
    public static bool TrySet()
    {
        if (_id.Value is not null)
            return false;

        ForceSet();
        return true;
    }

    /// <summary>
    /// Starts a new trace, replacing any current one.
    /// </summary>
    public static void ForceSet() => _id.Value = Guid.NewGuid().ToString("N");

    public static void Clear() => _id.Value = null;
}
