/*
 * Declares asynchronous network configuration: setting an interface address and DNS servers,
 * adding and clearing routes, and clearing DNS. The address and DNS setters return arrays of error
 * messages. The route calls and ClearDns wrap a command runner's outcome in Result.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Common
{
    public interface INetworkManagement
    {
        /// <summary>
        /// The device is given by its interface index; failures come back as an array of
        /// ErrorMessage values.
        /// </summary>
        Task<ErrorMessage[]> SetIpWithFallback(int deviceIndex, string ipAddress, string subnetMask);

        Task<ErrorMessage[]> SetDnsWithFallbacks(int deviceIndex, params string[] dnsAddresses);

        /// <summary>
        /// The route overloads differ only in whether an interface index is given, and here it is a
        /// string, unlike the int device indexes used above.
        /// </summary>
        Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask);

        Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask, string interfaceIndex);

        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask, string interfaceIndex);

        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask);

        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp);

        Task<Result<CommandRunnerResult>> ClearDns(int deviceId);

        /// <summary>
        /// The plural forms take several client IPs that share one gateway and mask.
        /// </summary>
        Task<Result<CommandRunnerResult>> SetClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

        Task<Result<CommandRunnerResult>> ClearClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

        Task<Result<CommandRunnerResult>> DeleteRoutesFromInterface(string destinationIp, string netMask, string interfaceIndex);
    }
}
