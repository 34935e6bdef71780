/*
 * Turns type names, and exception name-plus-message pairs, into int hashes for trace events. The
 * first time each hash is added, it emits a TypeInfo or ExceptionInfo event so trace readers can
 * map hashes back to text. Most entry points return 0 and record nothing while tracing is off. The
 * remaining helpers summarize pipe states for diagnostics by counting pipes per last state,
 * keeping the most frequent and formatting them.
 */
using System.Collections.Concurrent;
using System.Text;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Trace;

internal static class PipeTraceExtensions
{
    /// <summary>
    /// Values are always 0; only the keys matter, marking exception hashes already announced.
    /// </summary>
    private static readonly ConcurrentDictionary<int, int> _hashSetException = new();
    /// <summary>
    /// Maps each hash to the first type name recorded for it, so on a collision the earlier name
    /// stays; TryGetEntryDetails reads it back.
    /// </summary>
    private static readonly ConcurrentDictionary<int, string> _hashSetType = new();

    internal static int GetTypeHash(this TypeInformation type)
    {
        if (!PipeTrace.Log.IsEnabled())
        {
            return 0;
        }

        return GetTypeHash(type.TypeName);
    }

    /// <summary>
    /// Hashes and records even when tracing is off, unlike the checked overload; a missing type
    /// header hashes as "undefined".
    /// </summary>
    internal static int GetTypeHashNoCheck(this IpcRequest request)
    {
        return GetTypeHash(request.GetHeader("type") ?? "undefined");
    }

    internal static int GetTypeHash(this IpcRequest request)
    {
        if (!PipeTrace.Log.IsEnabled())
        {
            return 0;
        }

        return GetTypeHash(request.GetHeader("type") ?? "undefined");
    }

    private static int GetTypeHash(this string typeName)
    {
        var hash = TinyHash.HashAsInt(typeName);
        // The factory runs only when the hash is new, so the TypeInfo event normally fires once
        // per name, though under contention GetOrAdd may run it more than once.
        _hashSetType.GetOrAdd(hash, _ =>
        {
            PipeTrace.Log.TypeInfo(hash, typeName);
            return typeName;
        });
        return hash;
    }

    internal static int GetTypeHash(this Exception ex)
    {
        if (!PipeTrace.Log.IsEnabled())
        {
            return 0;
        }

        return GetTypeHash(ex.GetType().GetReadableName(), ex.Message);
    }

    internal static int GetExceptionTypeHash(this ErrorInfo ex)
    {
        if (!PipeTrace.Log.IsEnabled())
        {
            return 0;
        }

        return GetTypeHash(ExceptionExtensionsForPipes.GetExceptionTypeName(ex), ex.Message);
    }

    /// <summary>
    /// Name and message are concatenated before hashing, so the same exception type with different
    /// messages gets different hashes.
    /// </summary>
    private static int GetTypeHash(string exceptionTypeName, string message)
    {
        var hash = TinyHash.HashAsInt(exceptionTypeName + message);
        _hashSetException.GetOrAdd(hash, _ =>
        {
            PipeTrace.Log.ExceptionInfo(hash, exceptionTypeName, message);
            return 0;
        });
        return hash;
    }

    internal static string? TryGetEntryDetails(int typeHash)
    {
        _hashSetType.TryGetValue(typeHash, out var details);
        return details;
    }

    /// <summary>
    /// Counts the pipes that share each LastState value, as the dictionary's key equality decides.
    /// </summary>
    internal static IReadOnlyDictionary<PipeStateInfo, int> GetLastOperations(this IEnumerable<PipeStreamConnected> pipes)
    {
        var operations = new ConcurrentDictionary<PipeStateInfo, int>();
        foreach (var pipe in pipes)
        {
            operations.AddOrUpdate(pipe.LastState, 1, (_, count) => count + 1);
        }

        return operations;
    }

    internal static IReadOnlyDictionary<PipeStateInfo, int> TakeTop(this IReadOnlyDictionary<PipeStateInfo, int> operations, int count)
    {
        // Orders by count, highest first; for counts 5, 3 and 1 with count 2, the entries with 5
        // and 3 are kept.
        return operations.OrderByDescending(kv => kv.Value).Take(count).ToDictionary(kv => kv.Key, kv => kv.Value);
    }

    /// <summary>
    /// Each entry renders as its short detail, then the count in parentheses, then "; ", so a
    /// separator also follows the last entry.
    /// </summary>
    internal static string ToCountString(this IReadOnlyDictionary<PipeStateInfo, int> operations)
    {
        var sb = new StringBuilder();
        foreach (var kv in operations)
        {
            sb.Append(kv.Key.ToShortDetailString());
            sb.Append(" (");
            sb.Append(kv.Value);
            sb.Append("); ");
        }

        return sb.ToString();
    }
}
