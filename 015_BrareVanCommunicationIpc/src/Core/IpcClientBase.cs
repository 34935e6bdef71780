using System;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Ipc.Core.AsyncLock;
using Melranex.Communication.Ipc.Grpc;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Abstract;
using BrareVan.Communication.Ipc.Core.Data;
using BrareVan.Communication.Ipc.Core.Json;

namespace BrareVan.Communication.Ipc.Core;

/// <summary>
/// Client side of an encrypted IPC service: opens the pipe channel, runs the ECDH key exchange once to get a
/// session, and opens the server's encrypted replies.
/// </summary>
public abstract class IpcClientBase
{
    private readonly AsyncLock _sessionLock = new();

    protected RpcSession? CurrentSession { get; set; }

    public string CurrentChannel { get; private set; } = string.Empty;

    protected CallInvoker CreatePipeClient(string channel, int connectionTimeout)
    {
        CurrentChannel = channel;
        return new NamedPipeChannel(".", channel, new NamedPipeChannelOptions { ConnectionTimeout = connectionTimeout });
    }

    /// <summary>Sends this side's public key to the server; the service's own key exchange RPC.</summary>
    protected abstract Task<KeyExchangeResult> OnExchangeSessionKeysAsync(byte[] publicKeyBytes);

    protected void AcquireSession() => AcquireSessionAsync().GetAwaiter().GetResult();

    /// <summary>
    /// Exchanges keys unless a session is already held. A refused exchange or an unreachable server leaves
    /// <see cref="CurrentSession"/> null, which the calls report as their own error.
    /// </summary>
    protected async Task AcquireSessionAsync()
    {
        using var _ = await _sessionLock.LockAsync().ConfigureAwait(false);
        if (CurrentSession != null)
        {
            return;
        }

        using var ecdh = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
        var publicKey = ecdh.ExportSubjectPublicKeyInfo();
        KeyExchangeResult result;
        try
        {
            result = await OnExchangeSessionKeysAsync(publicKey).ConfigureAwait(false);
        }
        catch (RpcException)
        {
            return;
        }

        if (!result.IsSuccess)
        {
            return;
        }

        CurrentSession = new RpcSession(new Guid(result.SessionToken), publicKey, RpcSession.DeriveKey(ecdh, result.ServerPublicKey));
    }

    protected static ECDHPublicKeyRequest MakeNewPublicKeyRequest(byte[] publicKeyBytes) =>
        new() { PublicKey = ByteString.CopyFrom(publicKeyBytes) };

    protected static KeyExchangeResult MakeKeyExchangeResultSuccess(byte[] serverPublicKey, byte[] sessionToken) =>
        new() { ErrorCode = ErrorCode.Ok, ServerPublicKey = serverPublicKey, SessionToken = sessionToken };

    protected static KeyExchangeResult MakeKeyExchangeResultFailure(ErrorCode errorCode) =>
        new() { ErrorCode = errorCode };

    /// <summary>
    /// Opens a reply: the payload on success, the server's <see cref="ErrorMessage"/> (or bare code) on failure,
    /// InvalidServerResponse when it cannot be opened.
    /// </summary>
    protected static RpcResult<T> DecryptResponse<T>(RpcSession session, EncryptedResponse response) where T : JsonMessage
    {
        if (!response.Success && response.Data.IsEmpty)
        {
            return RpcResult<T>.Failure((ErrorCode)response.ErrorCode);
        }

        try
        {
            var bytes = session.Decrypt(response.Nonce, response.Data);
            if (!response.Success)
            {
                var error = JsonMessage.FromJsonBytes<ErrorMessage>(bytes);
                return RpcResult<T>.Failure(error.Code, error.Details);
            }

            return RpcResult<T>.Success(JsonMessage.FromJsonBytes<T>(bytes));
        }
        catch (Exception e) when (e is CryptographicException or Newtonsoft.Json.JsonException)
        {
            return RpcResult<T>.Failure(ErrorCode.InvalidServerResponse);
        }
    }

    protected static RpcResult MakeRpcResultFromEmptyResponse(EmptyResponse response) =>
        response.Success ? RpcResult.Success() : RpcResult.Failure((ErrorCode)response.ErrorCode);
}
