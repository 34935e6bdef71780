/*
 * Asks the OS, through the IP helper facade, which interface index it would use to reach a fixed
 * check address, retrying after a short delay until the call succeeds or the retry cap set on the
 * check-data type is reached. The result carries the number of failed attempts, the last Win32
 * error code, and the index only when that last call succeeded.
 */
using System;
using System.Net;
using System.Threading;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;
using LorbeRel.Service.Route.RouteConfiguration.CheckData;
using Win32Exception = System.ComponentModel.Win32Exception;

namespace LorbeRel.Service.Route.RouteConfiguration;

using System.Threading.Tasks;
using LorbeRel.Infrastructure.Connectivity;

internal class DefaultRouteChecker : IDefaultRouteChecker
{
    private readonly IIpHlpApiPInvokeFacade _ipHlpApiPInvokeFacade;

    public DefaultRouteChecker(IIpHlpApiPInvokeFacade ipHlpApiPInvokeFacade)
    {
        _ipHlpApiPInvokeFacade = ipHlpApiPInvokeFacade;
    }

    public async Task<NetworkInterfaceIndexChosenForDefaultRoutingCheckData>
        CheckNetworkInterfaceIndexChosenForDefaultRouting(CancellationToken ct)
    {
        var maxRetries = NetworkInterfaceIndexChosenForDefaultRoutingCheckData.MaxRetriesCount;
        var ipAddressForRoutingCheck = NetworkInterfaceIndexChosenForDefaultRoutingCheckData.IpAddressForRoutingCheck;

        var retryCount = 0;
        var win32Error = 0;
        uint interfaceIndex = 0;

        while (retryCount < maxRetries)
        {
            // GetAddressBytes yields bytes in network order and BitConverter reads them in machine
            // order, so the uint keeps the address bytes as they sit in memory.
            var destinationAddressUint = BitConverter.ToUInt32(IPAddress.Parse(ipAddressForRoutingCheck)
                .GetAddressBytes(), 0);

            win32Error = _ipHlpApiPInvokeFacade.GetBestInterface(destinationAddressUint, out interfaceIndex);
            if (win32Error == 0)
            {
                break;
            }

            // The delay runs after every failure, including the last one; cancelling the token
            // throws out of the method instead of returning a result.
            await Task.Delay(200, ct);

            retryCount++;
        }

        // retryCount equals the failed attempts: success on the third call gives 2, and exhausting
        // every attempt gives maxRetries along with the last error code.
        return new NetworkInterfaceIndexChosenForDefaultRoutingCheckData(retryCount, win32Error,
            win32Error == 0 ? interfaceIndex : null);
    }
}
