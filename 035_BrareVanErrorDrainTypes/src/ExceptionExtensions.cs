using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace BrareVan.ErrorDrain.Types;

/// <summary>
/// Extension helpers that label exceptions through Exception.Data and turn exceptions into flat
/// frame lists.
/// </summary>
public static class ExceptionExtensions
{
    public const string FeatureKey = "Feature";
    public const string ReasonKey = "Reason";
    public const string StackTraceReplacementKey = "StackTraceReplacement";

    public static Exception TryAddFeature(this Exception ex, Func<Exception, string> value) =>
        TryAddData(ex, FeatureKey, value);

    /// <summary>
    /// First value wins: an existing key is kept and the factory is not even called, so it may be
    /// costly or have side effects.
    /// </summary>
    public static Exception TryAddData(this Exception ex, string key, Func<Exception, string> value)
    {
        if (ex.Data.Contains(key))
            return ex;

        ex.Data.Add(key, value(ex));
        return ex;
    }

    public static string? TryGetReason(this Exception ex) => GetValue(ex.Data, ReasonKey);

    public static string? TryGetStackTraceReplacement(this Exception ex) =>
        GetValue(ex.Data, StackTraceReplacementKey);

    public static Exception WithReason(this Exception exception, string value) =>
        WithData(exception, ReasonKey, value);

    /// <summary>
    /// Prepends to an existing non-empty value, so the newest entry reads first: "b" over "a" gives
    /// "b, a".
    /// </summary>
    public static Exception WithData(this Exception exception, string key, string value)
    {
        var valueOld = GetValue(exception.Data, key);
        if (valueOld != null && !string.IsNullOrEmpty(valueOld))
            value = value + ", " + valueOld;
        exception.Data[key] = value;
        return exception;
    }

    /// <summary>
    /// Copies the other exception's labels onto this one, overwriting equal keys and skipping the
    /// stack trace replacement.
    /// </summary>
    public static T WithData<T>(this T exception, Exception other) where T : Exception
    {
        CopyFrom(exception.Data, other.Data);
        return exception;
    }

    /// <summary>
    /// Null when the key is missing or its value is not a string.
    /// </summary>
    public static string? GetValue(this IDictionary dict, string key) =>
        dict.Contains(key) ? dict[key] as string : null;

    // Copies entries with string keys from source into target, except the stack trace replacement.
    internal static IDictionary CopyFrom(this IDictionary target, IDictionary source)
    {
        foreach (var key in source.Keys)
        {
            // StackTraceReplacementKey stores a CSV snapshot of the exception's own stack frames.
            // Copying it would cause re-wrapping code to skip its own frame capture and instead
            // reuse the old snapshot, silently losing the new boundary. The target exception
            // (e.g. a fresh OperationCanceledException) captures its own frames naturally.
            if (key is not string strKey || string.Equals(strKey, StackTraceReplacementKey, StringComparison.OrdinalIgnoreCase))
                continue;
            target[key] = source[key]!;
        }
        return target;
    }

    /// <summary>
    /// Walks the exception chain (inner exceptions before the outer at each boundary).
    /// Calls <paramref name="onException"/> for every exception.
    /// </summary>
    public static Exception Walk(
        this Exception ex,
        Action<Exception> onException)
        => Walk(ex, onException, _ => { });

    /// <summary>
    /// Walks the exception chain. Calls <paramref name="onException"/> for every exception and
    /// <paramref name="onBoundary"/> whenever a traversal boundary is crossed, giving callers full
    /// control over what to collect.
    /// </summary>
    public static Exception Walk(
        this Exception ex,
        Action<Exception> onException,
        Action<StackBoundaryKind> onBoundary)
    {
        // Inner exceptions are visited before the outer one, so frames come out innermost first,
        // with a marker after each nested part.
        if (ex.InnerException is not null && ex is not AggregateException)
        {
            ex.InnerException.Walk(onException, onBoundary);
            onBoundary(StackBoundaryKind.InnerException);
        }

        // Each aggregate child is walked in order and followed by its own marker; its
        // InnerException is the first child, so it is not walked separately.
        if (ex is AggregateException aggregate)
        {
            foreach (var inner in aggregate.InnerExceptions)
            {
                inner.Walk(onException, onBoundary);
                onBoundary(StackBoundaryKind.AggregateException);
            }
        }

        // The current exception is reported last, after all its nested parts.
        onException(ex);
        return ex;
    }

    /// <summary>
    /// An empty trace still yields one "&lt;unknown&gt;" frame, so callers never get an empty array
    /// here.
    /// </summary>
    internal static MethodCallInfo[] AsCallInfo(this StackTrace trace) =>
        trace.GetFrames() is { Length: > 0 } frames
            ? Array.ConvertAll(frames, MethodCallInfo.From)
            : [MethodCallInfo.Empty];

    public static MethodCallInfo[] AsCallInfo(this Exception ex, bool needFileInfo)
    {
        // A stamped snapshot takes precedence over the real trace, and needFileInfo is then
        // ignored.
        var replacement = GetValue(ex.Data, StackTraceReplacementKey);
        if (replacement != null)
            return MethodCallInfo.FromCSV(replacement);

        return new StackTrace(ex, needFileInfo).AsCallInfo();
    }

    /// <summary>
    /// Skip count 1 drops this method's own frame; runtime exception and compiler service frames
    /// are filtered out.
    /// </summary>
    public static Exception StampStackTrace(this Exception ex) =>
        StampStackTrace(ex, new StackTrace(1, false).AsCallInfo().Where(i => !i.IsDotnetServicesNamespace()).ToArray());

    public static Exception StampStackTrace(this Exception ex, bool needFileInfo) =>
        StampStackTrace(ex, new StackTrace(1, needFileInfo).AsCallInfo().Where(i => !i.IsDotnetServicesNamespace()).ToArray());

    /// <summary>
    /// Overwrites any earlier stamp; frames are joined with Environment.NewLine, which FromCSV
    /// expects when reading back.
    /// </summary>
    public static Exception StampStackTrace(this Exception ex, MethodCallInfo[] frames)
    {
        var sb = new StringBuilder();
        for (var frame = 0; frame < frames.Length; frame++)
        {
            frames[frame].AppendAsCSV(sb);
            if (frame < frames.Length - 1)
                sb.AppendLine();
        }

        ex.Data[StackTraceReplacementKey] = sb.ToString();
        return ex;
    }
}
