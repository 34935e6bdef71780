namespace LorbeRel.Service.Contracts.States;

/// <summary>Lifetime of the VPN service, published under the "vpn.service.lifetime" state.</summary>
public enum ServiceLifetime
{
    Unknown,
    Starting,
    Started,
    Stopping,
    ShuttingDown
}
