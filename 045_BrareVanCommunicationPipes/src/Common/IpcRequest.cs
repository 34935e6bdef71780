/*
 * Builds the messages a pipe client sends, and lets the receiver look up their headers. Each
 * factory method sets a message type such as "call", "info", "query" or "event". It also puts a
 * "type:" header in the Headers array and, for data-carrying kinds, fills Body with
 * System.Text.Json output. Most factories get a fresh Guid from the private constructor.
 * CanceledFrom and PostRequest set the Id themselves, so a reply or a cancel can be matched to an
 * earlier message. GetHeader reads back the "key:value" entries that these factories write.
 */
using System;
using System.Text.Json;
using BrareVan.Communication.Pipes.Info;

namespace BrareVan.Communication.Pipes.Common;

/// <summary>
/// Represents request to be sent over IPC.
/// <br/>
/// Contains header, body, method name and arguments.
/// </summary>
public record IpcRequest(
    string MessageType,
    string[] Headers,
    string Body,
    string[] Arguments,
    Guid Id)
{
    /// <summary>
    /// Character, which is used to separate <see cref="Headers"/> entries.
    /// </summary>
    private const char HeaderSeparatorChar = ':';

    /// <summary>
    /// Used by factories that start a new exchange; each call gets a new random Id.
    /// </summary>
    private IpcRequest(
        string messageType,
        string[] headers,
        string body,
        string[] arguments)
        : this(messageType, headers, body, arguments, Guid.NewGuid())
    {
    }

    /// <summary>
    /// Finds the first header whose text before its first ':' equals key exactly (ordinal,
    /// case-sensitive), and returns everything after that colon. For key "type" and header
    /// "type:Foo", the first char matches, the colon index is 4, which equals the key length, the
    /// spans are equal, and "Foo" is returned.
    /// </summary>
    public string? GetHeader(string key)
    {
        // A null or empty key never matches and yields null, which also keeps keyAsSpan[0] below
        // in range.
        if (string.IsNullOrEmpty(key))
        {
            return null;
        }

        var keyAsSpan = key.AsSpan();

        for (var i = 0; i < Headers.Length; i++)
        {
            var header = Headers[i];
            // Comparing one char first skips most non-matching headers before the IndexOf scan.
            var keyChar = keyAsSpan[0];
            if (header[0] != keyChar)
            {
                continue;
            }

            var foundIndex = header.IndexOf(HeaderSeparatorChar, StringComparison.Ordinal);
            // The colon must sit exactly at key.Length, so key "type" does not match "types:X",
            // and headers with no colon are skipped.
            if (foundIndex is -1 || key.Length != foundIndex)
            {
                continue;
            }

            var headerKey = header.AsSpan(0, foundIndex);

            if (keyAsSpan.Equals(headerKey, StringComparison.Ordinal))
            {
                // Only the first colon separates, so the value may itself contain colons and may
                // be empty.
                return header[(foundIndex + 1)..];
            }
        }

        return null;
    }

    public static IpcRequest TypeMethodCallRequest(
        TypeInformation typeName,
        string methodName,
        string[] arguments)
    {
        var headers = new string[] { $"type:{typeName.TypeName}", $"method:{methodName}" };
        return new IpcRequest(
            "call",
            headers,
            string.Empty,
            arguments);
    }

    public static IpcRequest ServerInformationRequest()
    {
        var headers = new string[] { $"type:{typeof(ServerInfoData).GetReadableName()}" };
        return new IpcRequest(
            "info",
            headers,
            string.Empty,
            Array.Empty<string>());
    }

    internal static IpcRequest CacheControlRequest(CacheControl ctrl)
    {
        var headers = new string[] { $"type:{typeof(CacheControl).GetReadableName()}" };
        return new IpcRequest(
            "cache_control",
            headers,
            JsonSerializer.Serialize(ctrl),
            Array.Empty<string>());
    }

    internal static IpcRequest Dispose()
    {
        var headers = new string[] { "type:Dispose" };
        return new IpcRequest(
            "dispose",
            headers,
            string.Empty,
            Array.Empty<string>());
    }

    /// <summary>
    /// Keeps the original request's Id so the receiver can tell which pending request to cancel.
    /// </summary>
    internal static IpcRequest CanceledFrom(IpcRequest request)
    {
        var headers = new string[] { "type:Cancel" };
        return new IpcRequest(
            "cancel",
            headers,
            string.Empty,
            Array.Empty<string>(),
            request.Id);
    }

    /// <summary>
    /// The header uses the runtime type of eventData. Serializing as object makes System.Text.Json
    /// write that runtime type's properties, not only those of T.
    /// </summary>
    public static IpcRequest EventRequest<T>(T eventData)
    {
        var headers = new string[] { $"type:{eventData!.GetType().GetReadableName()}" };
        return new IpcRequest(
            "event",
            headers,
            JsonSerializer.Serialize<object>(eventData),
            Array.Empty<string>());
    }

    /// <summary>
    /// The caller supplies the Id, and the header names the tuple type (T, R), so both the sent and
    /// expected types travel in one header.
    /// </summary>
    public static IpcRequest PostRequest<T, R>(Guid id, T data)
    {
        var headers = new string[] { $"type:{typeof((T, R)).GetReadableName()}" };
        return new IpcRequest(
            "post",
            headers,
            JsonSerializer.Serialize<object>(data!),
            Array.Empty<string>(),
            id);
    }

    /// <summary>
    /// Unlike CommandRequest, the header comes from the given TypeInformation, not from query's
    /// runtime type.
    /// </summary>
    internal static IpcRequest QueryRequest<T>(T query, TypeInformation type)
    {
        var headers = new string[] { $"type:{type.TypeName}" };
        return new IpcRequest(
            "query",
            headers,
            JsonSerializer.Serialize<object>(query!),
            Array.Empty<string>());
    }

    public static IpcRequest CommandRequest<T>(T command)
    {
        var headers = new string[] { $"type:{command!.GetType().GetReadableName()}" };
        return new IpcRequest(
            "command",
            headers,
            JsonSerializer.Serialize<object>(command),
            Array.Empty<string>());
    }
}
