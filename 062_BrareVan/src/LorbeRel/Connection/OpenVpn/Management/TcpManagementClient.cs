namespace BrareVan.LorbeRel.Connection.OpenVpn.Management;

using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

/// <summary>
/// Line-based TCP client for the OpenVPN management interface.
/// </summary>
public class TcpManagementClient : IManagementStream
{
    private TcpClient? _client;
    private StreamReader? _reader;
    private StreamWriter? _writer;

    public async Task Connect(string host, int port)
    {
        _client = new TcpClient();
        await _client.ConnectAsync(host, port).ConfigureAwait(false);
        var stream = _client.GetStream();
        _reader = new StreamReader(stream);
        _writer = new StreamWriter(stream) { AutoFlush = true };
    }

    public Task WriteLine(string message)
        => (_writer ?? throw new IOException("Could not write to OpenVPN process stream")).WriteLineAsync(message);

    public async Task<string> ReadLine(CancellationToken cancellationToken)
        => await (_reader ?? throw new IOException("Could not read from OpenVPN process stream")).ReadLineAsync(cancellationToken).ConfigureAwait(false)
           ?? throw new IOException("OpenVPN management stream closed");

    public void Disconnect()
    {
        _writer?.Dispose();
        _reader?.Dispose();
        _client?.Dispose();
        _client = null;
        _reader = null;
        _writer = null;
    }
}
