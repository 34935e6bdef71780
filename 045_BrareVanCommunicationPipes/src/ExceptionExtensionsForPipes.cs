/*
 * Extension helpers that turn exceptions into pipe-friendly data. GetInfo flattens an exception's
 * Data into a string map and records the original type name, which GetExceptionTypeName later
 * reads back from an ErrorInfo. IsAccessDenied and AsNoTrustReason classify exceptions for trust
 * decisions. WithMelranexStackTrace stamps a filtered call stack onto an exception.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Security.Cryptography;
using BrareVan.Communication.Pipes.Common;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.Communication.Pipes;

public static class ExceptionExtensionsForPipes
{
    internal static readonly Dictionary<string, object> ErrorReport = new() { ["ErrorReport"] = true };
    public const string OriginalExceptionTypeName = "OriginalExceptionType";

    internal static Dictionary<string, string> GetInfo(this Exception exception)
    {
        Dictionary<string, string> info = [];
        foreach (System.Collections.DictionaryEntry entry in exception.Data)
        {
            // Entries whose key or value is not a string are dropped silently.
            if (entry.Key is string key && entry.Value is string val)
            {
                info.Add(key, val);
            }
        }

        // A type name already present in Data wins over this exception's runtime type.
        if (!info.ContainsKey(OriginalExceptionTypeName))
        {
            info.Add(OriginalExceptionTypeName, exception.GetType().FullName ?? nameof(Exception));
        }

        return info;
    }

    public static bool IsAccessDenied(this Exception ex)
    {
        // True only for a Win32Exception with native code 5; any other exception yields null,
        // which never equals 5.
        return (ex as Win32Exception)?.NativeErrorCode == 5;
    }

    public static string? AsNoTrustReason(this Exception ex)
    {
        // Unrecognised exception types give null, so callers must supply their own fallback.
        return ex switch
        {
            CryptographicException => "crypto_error",
            Win32Exception w => $"win32_{w.NativeErrorCode}",
            _ => null
        };
    }

    public static string GetExceptionTypeName(this ErrorInfo ex)
    {
        // Falls back to "Exception" when the key is absent.
        return ex.Info.TryGetValue(OriginalExceptionTypeName, out string? name) ? name : nameof(Exception);
    }

    internal static T WithMelranexStackTrace<T>(this T ex) where T : Exception
    {
        // Skips this method's own frame and keeps only frames whose signature starts with
        // "BrareVan.".
        MethodCallInfo[] callstack = Array.ConvertAll(new StackTrace(1, false).GetFrames(), MethodCallInfo.From)
            .Where(f => f.MethodSignature.StartsWith("BrareVan.", StringComparison.Ordinal))
            .ToArray();
        ex.StampStackTrace(callstack);
        return ex;
    }
}
