/*
 * Holds push listener state: optional registration IDs and endpoint, plus the required ECDH
 * private key in PKCS#8 form and the auth secret.
 */
#pragma warning disable IDE0005
using System.Diagnostics.CodeAnalysis;
#pragma warning restore IDE0005

namespace BrareVan.BrazeWrapper.Sdk.Models;

public sealed record PushListenerState
{
    public string? Uaid { get; init; }
    public string? ChannelId { get; init; }
    public string? PushEndpoint { get; init; }
    public required byte[] EcdhPrivateKeyPkcs8 { get; init; }
    public required byte[] AuthSecret { get; init; }
}
