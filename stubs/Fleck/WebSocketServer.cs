// Stand-in for Fleck's WebSocketServer and connection types (Fleck is not served here): only the members
// BrareVan.LorbeRel.WebSockets uses, on HttpListener and System.Net.WebSockets.
using System.Net;
using System.Net.WebSockets;
using System.Text;

namespace Fleck;

public interface IWebSocketConnectionInfo
{
    string Path { get; }
    IDictionary<string, string> Headers { get; }
}

public interface IWebSocketConnection
{
    Action OnOpen { get; set; }
    Action<string> OnMessage { get; set; }
    IWebSocketConnectionInfo ConnectionInfo { get; }
    Task Send(string message);
    void Close();
}

public class WebSocketServer : IDisposable
{
    private readonly HttpListener _listener = new();

    /// <summary>location is ws://host:port; the server listens on that host and port for any path.</summary>
    public WebSocketServer(string location)
    {
        Location = location;
        var uri = new Uri(location);
        _listener.Prefixes.Add($"http://{uri.Host}:{uri.Port}/");
    }

    public string Location { get; }

    /// <summary>Throws when the port can't be bound; config is called for each accepted client.</summary>
    public void Start(Action<IWebSocketConnection> config)
    {
        _listener.Start();
        _ = AcceptClients(config);
    }

    private async Task AcceptClients(Action<IWebSocketConnection> config)
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }

            _ = Serve(context, config);
        }
    }

    private static async Task Serve(HttpListenerContext context, Action<IWebSocketConnection> config)
    {
        if (!context.Request.IsWebSocketRequest)
        {
            context.Response.StatusCode = 400;
            context.Response.Close();
            return;
        }

        var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
        var headers = context.Request.Headers.AllKeys.OfType<string>()
            .ToDictionary(k => k, k => context.Request.Headers[k]!, StringComparer.OrdinalIgnoreCase);
        var connection = new WebSocketConnection(socket, new ConnectionInfo(context.Request.Url!.AbsolutePath, headers));
        config(connection);
        connection.OnOpen();
        await connection.ReceiveMessages();
    }

    public void Dispose() => _listener.Close();

    private record ConnectionInfo(string Path, IDictionary<string, string> Headers) : IWebSocketConnectionInfo;

    private class WebSocketConnection(WebSocket socket, IWebSocketConnectionInfo connectionInfo) : IWebSocketConnection
    {
        private readonly SemaphoreSlim _sendLock = new(1, 1);

        public Action OnOpen { get; set; } = () => { };
        public Action<string> OnMessage { get; set; } = _ => { };
        public IWebSocketConnectionInfo ConnectionInfo { get; } = connectionInfo;

        public async Task Send(string message)
        {
            await _sendLock.WaitAsync();
            try
            {
                await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public void Close() => _ = socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);

        internal async Task ReceiveMessages()
        {
            var buffer = new byte[4096];
            var message = new MemoryStream();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        return;
                    }

                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        OnMessage(Encoding.UTF8.GetString(message.ToArray()));
                        message.SetLength(0);
                    }
                }
            }
            catch (WebSocketException)
            {
                // The client went away: the connection ends as Fleck's does.
            }
        }
    }
}
