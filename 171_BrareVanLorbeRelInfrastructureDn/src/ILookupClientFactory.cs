using DnsClient;

namespace BrareVan.LorbeRel.Infrastructure.Dns;

public interface ILookupClientFactory
{
    /// <summary>A lookup client that asks only the TalbeZo DNS hosts.</summary>
    ILookupClient CreateWithTalbeZoOnly();
}

internal sealed class LookupClientFactory : ILookupClientFactory
{
    private const int Port = 53;

    public ILookupClient CreateWithTalbeZoOnly() =>
        new LookupClient(TalbeZoHosts.Addresses.Select(x => new System.Net.IPEndPoint(System.Net.IPAddress.Parse(x), Port)).ToArray());
}
