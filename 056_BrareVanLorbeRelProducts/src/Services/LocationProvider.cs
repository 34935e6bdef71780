using BrareVan.Communication.InProcess;
using LorbeRel.Core.Models.IP;
using LorbeRel.Infrastructure.IP;

namespace BrareVan.LorbeRel.Products.Services;

/// <summary>
/// Keeps the IP location last published; an unknown location has no country code.
/// </summary>
internal sealed class LocationProvider : ILocationProvider, IEventHandler<IpLocationInfo>
{
    public IpInfo CurrentLocation { get; private set; } = new();

    public Task Handle(IpLocationInfo message, CancellationToken token)
    {
        CurrentLocation = message.IpInfo ?? new IpInfo();
        return Task.CompletedTask;
    }
}
