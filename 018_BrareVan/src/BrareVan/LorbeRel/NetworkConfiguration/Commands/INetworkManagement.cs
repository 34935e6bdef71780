/*
 * Contract for changing network settings. IP and DNS setup use fallbacks and return the errors
 * they collected, while route and DNS commands return the command's Result.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public interface INetworkManagement
{
    Task<ErrorMessage[]> SetIpWithFallback(uint interfaceIndex, string ipAddress, string subnetMask);

    Task<ErrorMessage[]> SetDnsWithFallbacks(uint deviceIndex, params string[] dnsAddresses);

    /// <summary>
    /// The three-argument overloads leave out the interface; the four-argument ones take an
    /// interface index as a string.
    /// </summary>
    Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask);

    Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask,
        string interfaceIndex);

    Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask,
        string interfaceIndex);

    Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask);

    Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp);

    Task<Result<CommandRunnerResult>> ClearDns(uint deviceId);

    Task<Result<CommandRunnerResult>> SetClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

    Task<Result<CommandRunnerResult>> ClearClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

    Task<Result<CommandRunnerResult>> DeleteRoutesFromInterface(string destinationIp, string netMask,
        string networkInterface);

    /// <summary>
    /// Reads the IPv4 forwarding table into route entries instead of running a command.
    /// </summary>
    Task<Ip4RouteEntry[]> GetRouteTable();
}
