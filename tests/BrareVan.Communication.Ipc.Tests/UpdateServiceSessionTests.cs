using System.Security.Cryptography;
using Grpc.Core;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core;
using BrareVan.Communication.UpdateService.Data.Json;
using BrareVan.Communication.UpdateService.Product;
using BrareVan.Communication.UpdateService.Service;
using BrareVan.Communication.UpdateService.Utils;

namespace BrareVan.Communication.Ipc.Tests;

public class UpdateServiceSessionTests
{
    [Test]
    public async Task NoServer_Or_RefusedKeyExchange_GivesSessionNotFound()
    {
        var noServer = new UpdateServiceIpcClient("test-nobody-" + Guid.NewGuid().ToString("N"));
        var channel = "test-updater-" + Guid.NewGuid().ToString("N");
        using var updater = new RefusingUpdater(channel);
        var refused = new UpdateServiceIpcClient(channel);

        foreach (var client in new[] { noServer, refused })
        {
            Assert.That(await client.GetSessionAsync(), Is.Null);
            var result = await client.GetLatestRelease(new GetLatestReleaseMessage { Name = "app" });
            Assert.That(result.ErrorCode, Is.EqualTo(ErrorCode.SessionNotFound));
        }
    }

    [Test]
    public async Task ProductServer_AnswersOnlyCallsSealedWithItsSession()
    {
        using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
        var session = RpcSession.Create(ecdh.ExportSubjectPublicKeyInfo());
        var stranger = RpcSession.Create(ecdh.ExportSubjectPublicKeyInfo());
        using var product = new ProductIpcServer(session);
        var endpoint = IpcTools.EndpointFromSession(session.Token);

        var unhandled = await new ProductIpcClient(endpoint, session).UpdatesFound(new UpdateFoundMessage { Version = "2.0" });
        product.OnUpdatesFound = _ => RpcResult.Success().AsTask();
        var found = await new ProductIpcClient(endpoint, session).UpdatesFound(new UpdateFoundMessage { Version = "2.0" });
        var refused = await new ProductIpcClient(endpoint, stranger).UpdatesFound(new UpdateFoundMessage { Version = "2.0" });

        Assert.That(unhandled.ErrorCode, Is.EqualTo(ErrorCode.MissingCallback));
        Assert.That(found.Value!.Version, Is.EqualTo("2.0"));
        Assert.That(refused.ErrorCode, Is.EqualTo(ErrorCode.Error));
    }

    /// <summary>An updater endpoint that refuses every key exchange.</summary>
    private class RefusingUpdater : IpcServerBase
    {
        public RefusingUpdater(string channel) : base(channel) => StartServer();

        protected override bool VerifyNewClientConnection(int pid, string? clientProcess) => true;

        protected override void BindService(ServiceBinderBase serviceBinder) =>
            UpdaterService.BindService(serviceBinder, new Service());

        private class Service : UpdaterService.UpdaterServiceBase
        {
            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(ECDHPublicKeyRequest request, ServerCallContext context) =>
                Task.FromResult(new ECDHPublicKeyResponse { ErrorCode = (int)ErrorCode.AuthenticationFailed });
        }
    }
}
