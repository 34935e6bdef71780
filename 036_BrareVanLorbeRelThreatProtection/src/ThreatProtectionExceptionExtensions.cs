/*
 * Copies entries between exception Data dictionaries and reads a stored reason string from them.
 */
using System;
using System.Collections;
using static BrareVan.Communication.Pipes.ExceptionExtensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI;

internal static class ThreatProtectionExceptionExtensions
{
    public const string Reason = "Reason";

    /// <summary>
    /// Copies every entry of other.Data into exception.Data and returns the same exception, so a
    /// call can sit inline in a throw.
    /// </summary>
    internal static T WithData<T>(this T exception, Exception other)
        where T : Exception
    {
        CopyFrom(exception.Data, other.Data);
        return exception;
    }

    /// <summary>
    /// If GetValue yields null for the Reason key, the fixed text unknown is returned.
    /// </summary>
    internal static string TryGetReason(this Exception ex)
        => ex.Data.GetValue(Reason) ?? "unknown";

    private static IDictionary CopyFrom(this IDictionary target, IDictionary source)
    {
        foreach (var key in source.Keys)
        {
            // Assigning through the indexer replaces any existing value under the same key.
            target[key!] = source[key];
        }

        return target;
    }
}
