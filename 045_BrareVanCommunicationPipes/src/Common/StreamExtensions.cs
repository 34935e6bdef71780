/*
 * Read and write helpers on PipeStream. Read keeps reading until exactly count bytes have arrived,
 * and Write sends the first bufferLength bytes of a buffer.
 */
namespace BrareVan.Communication.Pipes.Common;

using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal static class StreamExtensions
{
    /// <summary>
    /// Milliseconds to wait before retrying after an empty read on a Windows pipe that is still
    /// connected.
    /// </summary>
    private const int WaitDelay = 16;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static async Task<byte[]> Read(this PipeStream stream, int count, CancellationToken ct)
    {
        var data = new byte[count];

        var offset = 0;
        var remaining = count;
        do
        {
            // Short reads are normal; offset and remaining move by whatever arrived, so data fills
            // in order.
            var bytesRead = await stream.ReadAsync(data, offset, remaining, ct).ConfigureAwait(false);
            offset += bytesRead;
            remaining -= bytesRead;
            // A zero-byte read ends the read with EndOfStreamException unless this is Windows and
            // the pipe still reports connected; in that case the loop waits WaitDelay and reads
            // again.
            if (bytesRead == 0)
            {
                // A closed peer: a Windows pipe turns broken, a Unix socket read returns 0.
                if (!stream.Inner.IsConnected || !OperatingSystem.IsWindows())
                {
                    throw new System.IO.EndOfStreamException();
                }

                await Task.Delay(WaitDelay, ct).ConfigureAwait(false);
            }
        }
        while (offset < count);

        return data;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static async Task Write(this PipeStream stream, byte[] buffer, int bufferLength, CancellationToken ct)
    {
        await stream.WriteAsync(buffer, 0, bufferLength, ct).ConfigureAwait(false);
    }
}
