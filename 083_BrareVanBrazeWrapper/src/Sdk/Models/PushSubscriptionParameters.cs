/*
 * Values needed to use a Web Push subscription: its endpoint, P-256 public key bytes and auth
 * secret.
 */
namespace BrareVan.BrazeWrapper.Sdk.Models;

public sealed record PushSubscriptionParameters
{
    public required string Endpoint { get; init; }
    public required byte[] P256dhPublicKey { get; init; }
    public required byte[] AuthSecret { get; init; }
}
