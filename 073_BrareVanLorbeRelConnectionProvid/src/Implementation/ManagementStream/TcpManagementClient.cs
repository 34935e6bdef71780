/*
 * Talks to the OpenVPN management interface over TCP as ASCII text lines. Connect opens the socket
 * and an auto-flushing writer and must come first, because writes and reads throw IOException
 * until it has run. ReadLine splits raw reads on Environment.NewLine and returns one line per
 * call. It queues any further complete lines and buffers the unfinished tail. Disconnect disposes
 * the connection and resets the queue and buffer, so a later Connect starts clean.
 */
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStream;

internal class TcpManagementClient : IManagementStream
{
    /// <summary>
    /// Serializes WriteLine calls so lines from concurrent writers do not interleave; reads do not
    /// take this lock.
    /// </summary>
    private readonly AsyncLock _lock = new();

    private readonly Queue<string> _messagesQueue = new();

    private readonly Func<TcpClient> _tcpClientFactory = () => new TcpClient();

    private StreamWriter? _streamWriter;
    private TcpClient? _tcpClient;
    private NetworkStream? _stream;
    /// <summary>
    /// Text after the last newline received, kept until the rest of its line arrives.
    /// </summary>
    private string _pendingText = "";

    public async Task Connect(IPEndPoint managementEndpoint)
    {
        _tcpClient = _tcpClientFactory();
        await _tcpClient.ConnectAsync(managementEndpoint).ConfigureAwait(false);
        _stream = _tcpClient.GetStream();
        _streamWriter = new(_stream)
        {
            AutoFlush = true
        };
    }

    public async Task WriteLine(string message)
    {
        if (_streamWriter == null)
        {
            throw new IOException("Could not write to OpenVPN process stream");
        }

        using var _ = await _lock.LockAsync(CancellationToken.None).ConfigureAwait(false);
        await _streamWriter.WriteLineAsync(message).ConfigureAwait(false);
    }

    public async Task<string> ReadLine(CancellationToken cancellationToken = default)
    {
        // Queued lines are served in arrival order before any new network read.
        if (_messagesQueue.Count > 0)
        {
            return _messagesQueue.Dequeue();
        }

        // One network read may carry several lines. For example "A\r\nB\r\n" on Windows splits
        // into "A", "B" and "", and the trailing fragment is kept until the rest of its line arrives.
        while (!_pendingText.Contains(Environment.NewLine))
        {
            var chunk = await Read(cancellationToken).ConfigureAwait(false);
            // A zero-length chunk means the first ReadAsync returned 0 because the remote side
            // closed the stream. Whatever partial text is buffered is returned and cleared,
            // possibly as an empty string.
            if (chunk.Length == 0)
            {
                var rest = _pendingText;
                _pendingText = "";
                return rest;
            }

            _pendingText += chunk;
        }

        // The last element is the unfinished tail, which is empty when the text ended with a
        // newline. The middle elements are queued and the first one is returned.
        var data = _pendingText.Split([Environment.NewLine], StringSplitOptions.None);
        _pendingText = data[data.Length - 1];
        foreach (var msg in data.Skip(1).Take(data.Length - 2))
        {
            _messagesQueue.Enqueue(msg);
        }

        return data[0];
    }

    public void Disconnect()
    {
        _streamWriter?.Dispose();
        _stream?.Dispose();
        _tcpClient?.Close();
        _tcpClient = null;
        _streamWriter = null;
        _stream = null;
        _messagesQueue.Clear();
        _pendingText = "";
    }

    private async Task<string> Read(CancellationToken cancellationToken)
    {
        if (_stream == null)
        {
            throw new IOException("Could not read from OpenVPN process stream");
        }

        var totalRead = "";
        var bufferSize = 1024;
        var buffer = new byte[bufferSize];
        int bytesRead;
        // Reading continues while a read fills the whole 1024-byte buffer, so larger bursts are
        // joined into one string; each byte decodes to one ASCII character.
        do
        {
            bytesRead = await _stream.ReadAsync(buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false);
            totalRead += Encoding.ASCII.GetString(buffer, 0, bytesRead);
        }
        while (bytesRead == bufferSize);

        return totalRead;
    }
}
