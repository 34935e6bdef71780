using System.IO;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations.Utilities;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Interfaces;
using BrareVan.Communication.UpdateService.Product;
using BrareVan.Communication.UpdateService.Service;

namespace LorbeRel.Application.Services.Updates;

/// <summary>
/// The app as a product of the update service (114): finds the service's pipe (a new name each
/// time the service starts), takes a session, listens for the service's notices on the session's
/// endpoint and registers the product under that session; a heartbeat keeps the session alive.
/// Without a running service the product server listens on an endpoint nobody calls.
/// </summary>
public sealed class UpdaterConnection : IDisposable
{
    public const string ProductName = "LorbeRel";
    public const string Channel = "default";
    private const string PipePrefix = @"DraviRel\MelranexUpdate\";
    private readonly Timer _heartbeat;

    public UpdaterConnection()
    {
        RpcSession? session = null;
        foreach (var pipe in Pipes())
        {
            Client = new UpdateServiceIpcClient(pipe);
            if ((session = Client.GetSession()) != null)
            {
                break;
            }
        }

        Client ??= new UpdateServiceIpcClient(PipePrefix);
        Server = new ProductIpcServer(session ?? new RpcSession(Guid.NewGuid(), [], []));
        Registration = session == null
            ? Task.FromResult(RpcResult.Failure(ErrorCode.ServerNotAvailable))
            : Client.RegisterProductV3(new ProductRegistrationMessageV3 { Name = ProductName, Channel = Channel });
        _heartbeat = new Timer(_ => _ = Client.Heartbeat(new SimpleProductRequestMessage { Name = ProductName }),
            null, TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(1));
    }

    public UpdateServiceIpcClient Client { get; private set; } = null!;

    public ProductIpcServer Server { get; }

    /// <summary> The service's answer to the product's registration. </summary>
    public Task<RpcResult> Registration { get; }

    /// <summary> The service's pipes on this machine (on Windows listed with their full names). </summary>
    private static IEnumerable<string> Pipes() =>
        (OperatingSystem.IsWindows() ? Directory.GetFiles(@"\\.\pipe\").Select(path => path[@"\\.\pipe\".Length..]) : ChannelUtilities.Names())
        .Where(name => name.Replace('_', '\\').StartsWith(PipePrefix, StringComparison.OrdinalIgnoreCase));

    public void Dispose()
    {
        _heartbeat.Dispose();
        Server.Dispose();
    }
}
