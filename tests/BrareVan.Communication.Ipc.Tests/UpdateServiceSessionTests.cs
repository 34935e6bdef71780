using System.Security.Cryptography;
using Google.Protobuf;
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

/// <summary>A product's UpdateServiceIpcClient against an updater endpoint in the same process.</summary>
public class UpdateServiceSessionTests
{
    [Test]
    public async Task Client_AcquiresSession_AndGetsTheEncryptedAnswer()
    {
        var channel = "test-updater-" + Guid.NewGuid().ToString("N");
        using var updater = new Updater(channel, refuse: false);
        var client = new UpdateServiceIpcClient(channel);

        var session = await client.GetSessionAsync();
        var result = await client.GetLatestRelease(new GetLatestReleaseMessage { Name = "app", Channel = "stable" });

        Assert.That(session, Is.Not.Null);
        Assert.That(result.IsSuccess, Is.True);
        Assert.That(result.Value!.Title, Is.EqualTo("app/stable"));
        Assert.That(updater.SessionTokens, Is.EqualTo(new[] { session.Token }));
    }

    [Test]
    public async Task NoServer_Or_RefusedKeyExchange_GivesSessionNotFound()
    {
        var noServer = new UpdateServiceIpcClient("test-nobody-" + Guid.NewGuid().ToString("N"));
        var channel = "test-updater-" + Guid.NewGuid().ToString("N");
        using var updater = new Updater(channel, refuse: true);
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

    /// <summary>The updater's side of the exchange, as its service serves it: a session per client key.</summary>
    private class Updater : IpcServerBase
    {
        private readonly bool _refuse;

        public Updater(string channel, bool refuse) : base(channel)
        {
            _refuse = refuse;
            StartServer();
        }

        public Guid[] SessionTokens => Sessions.Keys.ToArray();

        protected override bool VerifyNewClientConnection(int pid, string? clientProcess) => true;

        protected override void BindService(ServiceBinderBase serviceBinder) =>
            UpdaterService.BindService(serviceBinder, new Service(this));

        private class Service(Updater parent) : UpdaterService.UpdaterServiceBase
        {
            public override Task<ECDHPublicKeyResponse> ExchangeSessionKeys(ECDHPublicKeyRequest request, ServerCallContext context)
            {
                if (parent._refuse)
                {
                    return Task.FromResult(new ECDHPublicKeyResponse { ErrorCode = (int)ErrorCode.AuthenticationFailed });
                }

                var session = RpcSession.Create(request.PublicKey.ToByteArray());
                parent.Sessions.Add(session.Token, session);
                return Task.FromResult(new ECDHPublicKeyResponse
                {
                    Success = true,
                    ServerPublicKey = ByteString.CopyFrom(session.PublicKey),
                    SessionToken = ByteString.CopyFrom(session.Token.ToByteArray()),
                });
            }

            public override Task<EncryptedResponse> GetLatestRelease(EncryptedRequest request, ServerCallContext context)
            {
                var session = parent.Sessions[new Guid(request.SessionToken.ToByteArray())];
                var message = DecodeRequest<GetLatestReleaseMessage>(request, session);
                return Task.FromResult(EncodeResponse(new GetLatestReleaseResponse { Title = $"{message.Name}/{message.Channel}" }, session));
            }
        }
    }
}
