/*
 * Extension helpers that turn an exception into plain error data. Its string-valued Data entries
 * are combined with its runtime type name, and its stack trace becomes one method, file and line
 * record per frame. Readers of ErrorInfo recover that type name and fall back to Exception when it
 * is absent.
 */
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using BrareVan.Communication.Pipes.Common;

namespace BrareVan.Communication.Pipes;

public static class ExceptionExtensions
{
    public const string OriginalExceptionTypeName = "OriginalExceptionType";
    public const string StackTraceReplacement = "StackTraceReplacement";

    public static bool IsAccessDenied(this Exception ex)
    {
        // Only a Win32Exception with native error code 5 matches; inner exceptions are not
        // inspected.
        if (ex is Win32Exception win32Exception
            && win32Exception.NativeErrorCode == 5)
        {
            return true;
        }
        return false;
    }

    public static string? GetExceptionTypeName(this ErrorInfo ex)
    {
        if (ex.Info.TryGetValue(OriginalExceptionTypeName, out var type))
        {
            return type;
        }

        // A missing key falls back to the generic name.
        return "Exception";
    }

    internal static Dictionary<string, string> GetInfo(this Exception exception)
    {
        var data = new Dictionary<string, string>();
        foreach (DictionaryEntry entry in exception.Data)
        {
            // Entries whose key or value is not a string are skipped, so the result holds only
            // strings.
            if (entry.Key is string key && entry.Value is string value)
            {
                data.Add(key, value);
            }
        }

        // A type name already stored in Data is kept rather than replaced by this exception's own
        // type.
        if (!data.ContainsKey(OriginalExceptionTypeName))
        {
            data.Add(OriginalExceptionTypeName, exception.GetType().FullName ?? "Exception");
        }

        return data;
    }

    public static string? GetValue(this IDictionary dict, string key)
    {
        if (dict.Contains(key))
        {
            return dict[key] as string;
        }

        return null;
    }

    internal static readonly Dictionary<string, object?> ErrorReport = new()
    {
        { "ErrorReport", true },
    };

    internal static MethodCallInfo[] ToMethodCallInfo(this Exception ex)
    {
        // Passing true requests file and line info where symbols exist; an exception that was
        // never thrown has no frames.
        var st = new StackTrace(ex, true);
        if (st.FrameCount == 0)
        {
            return [];
        }

        var res = new MethodCallInfo[st.FrameCount];
        for (int i = 0; i < st.FrameCount; i++)
        {
            var frame = st.GetFrame(i);
            res[i] = frame is null ? new("<unknown>", null, 0) : frame.ToMethodCallInfo();
        }

        return res;
    }

    internal static MethodCallInfo ToMethodCallInfo(this StackFrame frame)
    {
        var method = frame.GetMethod();
        // Only the bare file name is kept, and the line number is 0 when unknown.
        string? fileName = Path.GetFileName(frame.GetFileName());
        int lineNumber = frame.GetFileLineNumber();

        string? methodSignature = method?.GetFullSignature();

        return new(methodSignature ?? "<unknown>", fileName, lineNumber);
    }
}
