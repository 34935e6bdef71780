/*
 * Flattens exceptions into string key-value info. GetInfo merges an exception's own info with its
 * runtime type name, and GetExceptionTypeName reads that name back from an ErrorInfo. Both fall
 * back to "Exception".
 */
namespace BrareVan.Communication.Pipes.Common
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public static class ExceptionExtensions
    {
        public const string OriginalExceptionTypeName = "OriginalExceptionType";

        internal static Dictionary<string, string> GetInfo(this Exception exception)
        {
            var properties = (exception as IGiveInfo)?.GiveInfo() ?? new Dictionary<string, string>();
            // The dictionary from GiveInfo must not already hold this key, since Dictionary.Add
            // throws on a duplicate.
            properties.Add(OriginalExceptionTypeName, exception.GetType().FullName ?? "Exception");
            return properties;
        }

        public static KeyValuePair<string, string>[] GetPipeExceptionInfoMaybe(
            this Exception exception) =>
            exception is PipeException pe ? pe.Info.ToArray() : [];

        public static bool IsAccessDenied(this Exception ex) =>
            ex is Win32Exception { NativeErrorCode: 5 };

        public static string GetExceptionTypeName(this ErrorInfo ex) =>
            ex.Info.TryGetValue(OriginalExceptionTypeName, out string? name) ? name : "Exception";
    }
}
