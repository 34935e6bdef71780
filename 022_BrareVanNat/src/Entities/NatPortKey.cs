/*
 * Keys a mapping by the outside endpoint plus the gateway port. Equality and hashing both use both
 * fields.
 */
namespace BrareVan.Nat.Entities;

public struct NatPortKey
{
    public IpPort Out;
    public Port GatewayPort;

    public override bool Equals(object? obj)
    {
        var relatedHash = (NatPortKey)obj!;
        return Out.Equals(relatedHash.Out) && GatewayPort.Equals(relatedHash.GatewayPort);
    }

    public override int GetHashCode()
    {
        // XORs the endpoint hash with the port's raw stored value.
        return Out.GetHashCode() ^ GatewayPort.Value;
    }

    public override string ToString()
    {
        return $"0:{GatewayPort}->{Out}";
    }
}
