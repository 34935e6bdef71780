/*
 * Sends and receives JSON messages over a pipe as a length prefix followed by UTF-8 bytes. Write
 * serializes and checks the size before sending, and Read reads the prefix and applies the same
 * limit before reading the body.
 */
using BrareVan.Communication.Pipes.Common;
using System.IO.Pipes;
using System.Text.Json;
namespace BrareVan.Communication.Pipes;
using BrareVan.Communication.PipeTypes;

public sealed class PublicReadWrite : IPublicReadWrite
{
    public async Task<T> Read<T>(PipeStream stream, CancellationToken ct)
    {
        var lengthOfMessage = await stream.ReadMessageLength(ct).ConfigureAwait(false);

        // The limit is checked before the body read, so an oversized length is refused before any
        // body bytes are read.
        PipePayloadTooLargeException.ThrowIfTooLong(lengthOfMessage);
        var messageRaw = await stream.Read(lengthOfMessage, ct).ConfigureAwait(false);

        var message = JsonSerializer.Deserialize<T>(messageRaw);
        // A JSON literal null deserializes to null and is refused here.
        if (message == null)
        {
            throw new PipeNullMessageException("null not supported.");
        }

        return message;
    }

    public async Task Write<T>(PipeStream stream, T message, CancellationToken ct)
    {
        var jsonMessage = JsonSerializer.SerializeToUtf8Bytes(message);

        PipePayloadTooLargeException.ThrowIfTooLong(jsonMessage.Length);
        await stream.WriteBytesWithLength(jsonMessage, ct).ConfigureAwait(false);
    }
}
