using BrareVan.Communication.Ipc.Annotations;

namespace BrareVan.Communication.Ipc.Core.Data;

/// <summary>What a client's key exchange call brought back: the server's public key and session token, or an error.</summary>
public class KeyExchangeResult
{
    public bool IsSuccess => ErrorCode == ErrorCode.Ok;

    public ErrorCode ErrorCode { get; init; }

    public byte[] ServerPublicKey { get; init; } = [];

    public byte[] SessionToken { get; init; } = [];
}
