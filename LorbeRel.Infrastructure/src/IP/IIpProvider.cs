using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.IP;

/// <summary>Looks up the ISP information (country) of this machine's public address.</summary>
public interface IIpProvider
{
    Task<IpInfo?> GetIspInformation(CancellationToken cancellationToken);
}

/// <summary>Query for the last known IP location.</summary>
public sealed record IpInfoRequest;
