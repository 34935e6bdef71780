namespace LorbeRel.Service.Contracts.Interfaces.Route;

/// <summary>Watches the IPv4 routes while a VPN connection is up and puts back routes that were changed.</summary>
public interface IRouteConfigurationSelfHealer
{
    Task<bool> TryStop(TimeSpan timeout, bool andReset = false);
}
