using LorbeRel.Core.Models.IP;

namespace LorbeRel.Infrastructure.IP;

/// <summary>The last known location of this machine's public address.</summary>
public interface ILocationProvider
{
    IpInfo CurrentLocation { get; }
}
