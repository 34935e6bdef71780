/*
 * Speaks framed JSON to an Autopush server over one WebSocket that every call shares. The caller
 * connects first, then sends hello and register; each sends one frame and treats the next real
 * frame it reads as its reply. After that, ReceiveNotificationAsync loops over incoming frames and
 * AckAsync confirms each one. ReceiveJsonAsync sits under every read. It joins split WebSocket
 * messages, answers `{}` or empty heartbeats itself and throws when the server closes the socket,
 * so callers never see heartbeats.
 */
namespace BrareVan.BrazeWrapper.Sdk.Internal.Push.Autopush;

using System.Diagnostics.CodeAnalysis;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using BrareVan.BrazeWrapper.Sdk.Exceptions;

/// <summary>
/// Autopush v0.2.0 framed-JSON WebSocket client.
/// Owns the dedicated WebSocket; the session layer handles reconnect, ping/pong and backoff.
/// </summary>
[ExcludeFromCodeCoverage(Justification = "Exercised via integration tests against autopush-rs, not unit tests.")]
internal class AutopushTransport : IPushTransport
{
    /// <summary>
    /// The one socket used by every send and receive; DisposeAsync closes and disposes it.
    /// </summary>
    private readonly ClientWebSocket _ws = new();

    public Task ConnectAsync(Uri endpoint, CancellationToken ct) => _ws.ConnectAsync(endpoint, ct);

    /// <summary>
    /// With no stored UAID an empty string is sent. The reply must be a hello whose status, if
    /// present, is 200, and its uaid is returned.
    /// </summary>
    public async Task<HelloResponse> HelloAsync(string? existingUaid, string[]? existingChannelIds, CancellationToken ct)
    {
        await SendAsync(new
        {
            messageType = "hello",
            uaid = existingUaid ?? string.Empty,
            channelIDs = existingChannelIds ?? [],   // always present and non-null — Autopush validates as Vec<Uuid>
            use_webpush = true, // always JSON wire
        }, ct).ConfigureAwait(false);

        using var doc = await ReceiveJsonAsync(ct).ConfigureAwait(false);
        ExpectMessageType(doc, "hello");
        ExpectStatus(doc, "hello");
        return new HelloResponse { Uaid = doc.RootElement.GetProperty("uaid").GetString()! };
    }

    public async Task<RegisterResponse> RegisterAsync(string channelId, CancellationToken ct)
    {
        await SendAsync(new { messageType = "register", channelID = channelId }, ct).ConfigureAwait(false);

        // Reads only the very next non-heartbeat frame, so any other message type arriving first
        // makes ExpectMessageType throw.
        using var doc = await ReceiveJsonAsync(ct).ConfigureAwait(false);
        ExpectMessageType(doc, "register");
        ExpectStatus(doc, "register");
        return new RegisterResponse
        {
            ChannelId = doc.RootElement.GetProperty("channelID").GetString()!,
            PushEndpoint = doc.RootElement.GetProperty("pushEndpoint").GetString()!,
        };
    }

    public async Task<PushNotificationFrame> ReceiveNotificationAsync(CancellationToken ct)
    {
        while (true)
        {
            using var doc = await ReceiveJsonAsync(ct).ConfigureAwait(false);
            var root = doc.RootElement;
            // Frames with no messageType or any type other than notification are dropped, and the
            // loop reads the next frame.
            if (!root.TryGetProperty("messageType", out var type) || type.GetString() != "notification")
            {
                continue; // only interested in things autopush tells us it wants to deliver
            }

            var channelId = root.GetProperty("channelID").GetString()!;
            var version = root.GetProperty("version").GetString()!;

            byte[]? data = null;
            // Data stays null when the field is missing or not a string; otherwise the base64url
            // text is decoded to bytes.
            if (root.TryGetProperty("data", out var dataEl) && dataEl.ValueKind == JsonValueKind.String)
            {
                data = Base64Url.Decode(dataEl.GetString()!);
            }

            // Header names match case-insensitively; headers whose value is not a string are
            // skipped, and a repeated name keeps the last value.
            var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (root.TryGetProperty("headers", out var headersEl) && headersEl.ValueKind == JsonValueKind.Object)
            {
                foreach (var prop in headersEl.EnumerateObject())
                {
                    if (prop.Value.ValueKind == JsonValueKind.String)
                    {
                        headers[prop.Name] = prop.Value.GetString()!;
                    }
                }
            }

            return new PushNotificationFrame { ChannelId = channelId, Version = version, Data = data, Headers = headers };
        }
    }

    /// <summary>
    /// Sends one ack naming a single channel and version; no reply is read here, so a later
    /// response reaches ReceiveNotificationAsync and is skipped there unless it is a notification.
    /// </summary>
    public Task AckAsync(string channelId, string version, CancellationToken ct) => SendAsync(new
    {
        messageType = "ack",
        updates = new[] { new { channelID = channelId, version } },
    }, ct);

    public async ValueTask DisposeAsync()
    {
        // The close handshake is tried only on an open socket; in every state the socket is then
        // disposed.
        if (_ws.State == WebSocketState.Open)
        {
            try
            {
                await _ws.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).ConfigureAwait(false);
            }
            catch
            {
                // Best-effort — the session layer swallows the same race on its side too.
            }
        }

        _ws.Dispose();
    }

    private async Task<JsonDocument> ReceiveJsonAsync(CancellationToken ct)
    {
        using var ms = new MemoryStream();
        // Each read takes at most 64 KiB; a longer message arrives over several reads that are
        // appended to ms until EndOfMessage is true.
        var buffer = new byte[64 * 1024];

        WebSocketReceiveResult result;
        do
        {
            result = await _ws.ReceiveAsync(buffer, ct).ConfigureAwait(false);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                throw new AutopushTransportException($"Autopush closed the socket: {result.CloseStatus} {result.CloseStatusDescription}.");
            }

            ms.Write(buffer, 0, result.Count);
        }
        while (!result.EndOfMessage);

        var bytes = ms.ToArray();
        // A message of zero bytes, or of exactly the two bytes `{` `}`, counts as a heartbeat. For
        // example, bytes 7B 7D are echoed back, and the method calls itself to return the next
        // frame instead.
        if (bytes.Length == 0 || (bytes.Length == 2 && bytes[0] == (byte)'{' && bytes[1] == (byte)'}'))
        {
            // Autopush heartbeat — `{}` (was empty-string-mobile, pre-v0.2.0) — echo it and keep reading.
            await SendRawAsync(Encoding.UTF8.GetBytes("{}"), ct).ConfigureAwait(false);
            return await ReceiveJsonAsync(ct).ConfigureAwait(false);
        }

        return JsonDocument.Parse(bytes);
    }

    private Task SendAsync(object payload, CancellationToken ct) =>
        SendRawAsync(JsonSerializer.SerializeToUtf8Bytes(payload), ct);

    private Task SendRawAsync(byte[] bytes, CancellationToken ct) =>
        _ws.SendAsync(bytes, WebSocketMessageType.Text, endOfMessage: true, ct);

    private static void ExpectMessageType(JsonDocument doc, string expected)
    {
        var actual = doc.RootElement.GetProperty("messageType").GetString();
        if (actual != expected)
        {
            throw new AutopushTransportException($"Expected messageType '{expected}', got '{actual}': {Compact(doc)}.");
        }
    }

    /// <summary>
    /// A missing status passes. A status that is not a JSON number makes GetInt32 throw rather than
    /// raising an AutopushTransportException.
    /// </summary>
    private static void ExpectStatus(JsonDocument doc, string context)
    {
        if (doc.RootElement.TryGetProperty("status", out var status))
        {
            var code = status.GetInt32();
            if (code != 200)
            {
                throw new AutopushTransportException($"Autopush {context} returned status {code}: {Compact(doc)}.");
            }
        }
    }

    /// <summary>
    /// Writes the document back out without indentation, for use in error messages.
    /// </summary>
    private static string Compact(JsonDocument doc)
    {
        using var ms = new MemoryStream();
        using (var writer = new Utf8JsonWriter(ms))
        {
            doc.WriteTo(writer);
        }

        return Encoding.UTF8.GetString(ms.ToArray());
    }
}
