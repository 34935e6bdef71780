/*
 * Answers information queries for one channel on the server side. Ping returns a constant, the
 * capabilities string can be set from outside, and the interface list is read from the router
 * given at construction. Key exchange and session checks are handed to that same router, and the
 * results are wrapped in response objects.
 */
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Core.Utils;

namespace BrareVan.Communication.Ipc.Routing.Server;
internal class MelranexGrpcServerInfo : IGrpcService<IMelranexGrpcServerInfo>, IGrpcServiceBuilder, IMelranexGrpcServerInfo
{
    private readonly MelranexGrpcServerRouter _melranexGrpcServerRouter;
    private const string ReturnPingResponse = "Pong";

    public string Capabilities { get; set; } = string.Empty;
    public string ChannelName { get; set; } = string.Empty;

    public MelranexGrpcServerInfo(MelranexGrpcServerRouter melranexGrpcServerRouter, string channelName)
    {
        ChannelName = channelName;
        _melranexGrpcServerRouter = melranexGrpcServerRouter;
    }

    /// <summary>
    /// The reply is never empty, and ClientUtilities.PingChannel counts any non-empty reply as
    /// success.
    /// </summary>
    public Task<string> Ping() => Task.FromResult(ReturnPingResponse);

    public async Task<string> GetCapabilities() => await Task.FromResult(Capabilities);

    /// <summary>
    /// Takes a snapshot of the router's implementor keys at call time, so later registrations do
    /// not show up in this array.
    /// </summary>
    public Task<string[]> ImplementedInterfaces() => Task.FromResult(_melranexGrpcServerRouter.Implementors.Keys.ToArray());

    /// <summary>
    /// Runs the synchronous exchange on a thread-pool thread.
    /// </summary>
    public Task<GrpcKeyExchangeResponse> ExchangeKeysAsync(byte[] clientPublicKey) => 
        Task.Run(() => ExchangeKeys(clientPublicKey));

    public GrpcKeyExchangeResponse ExchangeKeys(byte[] clientPublicKey)
    {
        var session = _melranexGrpcServerRouter.ExchangeKeys(clientPublicKey);
        // A null session from the router means failure. The response then carries only the
        // AuthenticationFailed code and its description, with no key and no token.
        if (session == null)
        {
            return new GrpcKeyExchangeResponse()
            {
                ErrorCode = (int)ErrorCode.AuthenticationFailed,
                ErrorDetails = ErrorCode.AuthenticationFailed.GetDescription()
            };
        }
        else
        {
            return new GrpcKeyExchangeResponse()
            {
                ServerPublicKey = session.PublicKey,
                SessionToken = session.Token.ToByteArray()
            };
        }
    }

    /// <summary>
    /// The token arrives as base64url text and is decoded to bytes before the router checks it.
    /// </summary>
    public bool IsSessionValid(string sessionToken) => 
        _melranexGrpcServerRouter.IsSessionValid(Base64Url.Decode(sessionToken));

}
