// Stand-in for GrpcDotNetNamedPipes.NamedPipeChannel/NamedPipeChannelOptions (gRPC client over a Windows
// named pipe; package not served): a Grpc.Core channel to the local Unix socket that NamedPipeServer binds
// for the same pipe name.
using System.IO;
using Grpc.Core;

namespace GrpcDotNetNamedPipes;

public class NamedPipeChannelOptions
{
    /// <summary>Milliseconds to wait for the pipe server; a missing Unix socket fails at once with Unavailable.</summary>
    public int ConnectionTimeout { get; set; } = -1;
}

public class NamedPipeChannel : DefaultCallInvoker
{
    public NamedPipeChannel(string serverName, string pipeName)
        : this(serverName, pipeName, new NamedPipeChannelOptions())
    {
    }

    public NamedPipeChannel(string serverName, string pipeName, NamedPipeChannelOptions options)
        : base(new Channel(SocketTarget(pipeName), ChannelCredentials.Insecure))
    {
    }

    /// <summary>Named pipes are Unix sockets here, under the prefix .NET itself uses for a pipe name.</summary>
    internal static string SocketPath(string pipeName) => Path.Combine(Path.GetTempPath(), "CoreFxPipe_" + pipeName.Replace('\\', '_').Replace('/', '_'));

    /// <summary>Grpc.Core binds a server port as "host:port", so the server's socket file ends in ":0".</summary>
    internal static string SocketTarget(string pipeName) => "unix:" + SocketPath(pipeName) + ":0";
}
