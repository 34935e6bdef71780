/*
 * Changes Windows network settings by building netsh and route command lines and passing them to
 * the injected ICommandRunner. The runner's Result reports failure on a nonzero exit code or on
 * stderr text. IP and DNS setup try netsh first, then fall through to WMI and, for DNS, the
 * registry, collecting one ErrorMessage for each failed attempt. Route loops stop at the first
 * failing address. The route table is read through native calls into an unmanaged buffer rather
 * than from command output.
 */
using System.Net;

using System.Runtime.InteropServices;

using BrareVan.LorbeRel.NetworkConfiguration.Dns;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.NetworkConfiguration.RouteTable;

namespace BrareVan.LorbeRel.NetworkConfiguration.Commands;

public class NetworkManagement : INetworkManagement
{
    private readonly ICommandRunner _commandRunner;

    public NetworkManagement(ICommandRunner commandRunner)
    {
        _commandRunner = commandRunner;
    }

    /// <summary>
    /// Sets the Ip Address of the interface using netsh, falling back to WMI if netsh fails.
    /// </summary>
    /// <param name="interfaceIndex">Network Manager interface index</param>
    /// <param name="ipAddress">Ip address string</param>
    /// <param name="subnetMask">Ip address subnet mask</param>
    /// <returns>List of errors (empty if successful)</returns>
    public async Task<ErrorMessage[]> SetIpWithFallback(uint interfaceIndex, string ipAddress, string subnetMask)
    {
        var cmd = $"interface ip set address name=\"{interfaceIndex}\" " +
            $"source=static address={ipAddress} mask={subnetMask}";

        var result = await _commandRunner.RunCommand("netsh", cmd).ConfigureAwait(false);

        if (result.IsSuccess)
        {
            return Array.Empty<ErrorMessage>();
        }

        // Errors stay in the list even when a later step works. One entry means netsh failed and
        // WMI succeeded; two mean both failed. A non-empty array therefore does not mean total
        // failure.
        List<ErrorMessage> errorList = new(1) { result.ErrorMessage };

        var wmiResult = WmiIp.SetIp(interfaceIndex, [ipAddress], [subnetMask]);

        if (wmiResult.IsSuccess)
        {
            return errorList.ToArray();
        }
        errorList.Add(wmiResult.ErrorMessage);

        return errorList.ToArray();
    }

    /// <summary>
    /// On Windows the settings are silently discarded on certain conditions:
    /// One of the conditions are the DNS has to have hostnames. See the following link for more details.
    /// https://learn.microsoft.com/en-us/troubleshoot/windows-server/networking/congiuring-dns-client-settings-in-windows
    /// 
    /// In case the configuration is discarded in this method there are fallback ways to make it work
    /// </summary>
    /// <param name="deviceIndex">Device index</param>
    /// <param name="dnsAddresses">DNS IP addresses, in order of importance</param>
    public async Task<ErrorMessage[]> SetDnsWithFallbacks(uint deviceIndex, params string[] dnsAddresses)
    {
        // Trim all DNS addresses
        dnsAddresses = dnsAddresses.Select((dnsIp) => dnsIp.Trim()).ToArray();

        // netsh is tried first. SetDns stops at the first address that fails, so earlier addresses
        // may already be applied before the fallbacks run.
        var netshResult = await SetDns(deviceIndex, dnsAddresses).ConfigureAwait(false);

        if (netshResult.ErrorCode == ErrorCode.None)
        {
            return [];
        }

        // Errors build up as in SetIpWithFallback, up to three. An array of one or two still means
        // a later method succeeded.
        List<ErrorMessage> errorList = new(1) { netshResult };

        var wmiResult = await WmiDns.Setup(deviceIndex, dnsAddresses).ConfigureAwait(false);

        if (wmiResult.IsSuccess)
        {
            return errorList.ToArray();
        }
        errorList.Add(wmiResult.ErrorMessage);

        // Reached only when both netsh and WMI have failed; the registry writer gets the same
        // trimmed list.
        var registryResult = await WmiDns.SetDnsUsingRegistries(deviceIndex, dnsAddresses).ConfigureAwait(false);

        if (registryResult.IsSuccess)
        {
            return errorList.ToArray();
        }
        errorList.Add(registryResult.ErrorMessage);

        return errorList.ToArray();
    }

    public Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask)
    {
        var cmd = $"ADD {sourceIps} MASK {netMask} {gatewayIp}";
        return _commandRunner.RunCommand("route", cmd);
    }

    public Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask,
        string interfaceIndex)
    {
        var cmd = $"ADD {sourceIps} MASK {netMask} {gatewayIp} if {interfaceIndex}";
        return _commandRunner.RunCommand("route", cmd);
    }

    public async Task<Result<CommandRunnerResult>> SetClientsRoutes(string[] clientIps, string gatewayIp,
        string netMask)
    {
        // Stops at the first failing address and returns its error Result; routes added before it
        // stay in place. An empty array adds nothing and returns Ok with
        // CommandRunnerResult.Empty.
        foreach (var ip in clientIps)
        {
            var result = await SetRoute(ip, gatewayIp, netMask).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                return result;
            }
        }
        return ResultExtensions.OkResult(CommandRunnerResult.Empty);
    }

    public Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask)
    {
        var cmd = $"DELETE {destinationIp} MASK {netMask} {gatewayIp}";
        return _commandRunner.RunCommand("route", cmd);
    }

    public Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp,
        string netMask, string interfaceIndex)
    {
        var cmd = $"DELETE {destinationIp} MASK {netMask} {gatewayIp} if {interfaceIndex}";
        return _commandRunner.RunCommand("route", cmd);
    }

    public Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp)
    {
        var cmd = $"DELETE {destinationIp}";
        return _commandRunner.RunCommand("route", cmd);
    }

    public async Task<Result<CommandRunnerResult>> ClearClientsRoutes(string[] clientIps, string gatewayIp,
        string netMask)
    {
        foreach (var ip in clientIps)
        {
            var result = await ClearRoute(ip, gatewayIp, netMask).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                return result;
            }
        }
        return ResultExtensions.OkResult(CommandRunnerResult.Empty);
    }

    public Task<Result<CommandRunnerResult>> ClearDns(uint deviceId)
    {
        var cmd = $"interface ip delete dnsservers {deviceId} all";
        return _commandRunner.RunCommand("netsh", cmd);
    }

    public Task<Result<CommandRunnerResult>> DeleteRoutesFromInterface(string destinationIp, string netMask,
        string interfaceIndex)
    {
        var netMaskCount = CountIpMask(IPAddress.Parse(netMask));
        var cmd = $"interface ipv4 delete route {destinationIp}/{netMaskCount} {interfaceIndex}";

        return _commandRunner.RunCommand("netsh", cmd);
    }

    public Task<Ip4RouteEntry[]> GetRouteTable()
    {
        nint ipForwardTable = IntPtr.Zero;
        int ipForwardTableLength = 0;

        // Call once to get the required length
        NativeMethods.GetIpForwardTable(ipForwardTable, ref ipForwardTableLength, true);

        // Allocate enough memory
        IntPtr buffer = Marshal.AllocHGlobal(ipForwardTableLength);

        // Call again to get data
        NativeMethods.GetIpForwardTable(buffer, ref ipForwardTableLength, true);

        // The table is copied into managed structures before the buffer is freed, so nothing below
        // reads unmanaged memory.
        var forwardTable = NativeMethods.ReadIPForwardTable(buffer);

        Marshal.FreeHGlobal(buffer);

        var outcome = new Ip4RouteEntry[forwardTable.Table.Length];

        for (int i = 0; i < forwardTable.Table.Length; i++)
        {
            // Each raw DWORD from the native row is widened to long and passed to the
            // IPAddress(long) constructor. Convert.ToInt32 throws OverflowException for any field
            // above int.MaxValue.
            outcome[i].DestinationIp = new IPAddress((long)forwardTable.Table[i].dwForwardDest);
            outcome[i].SubnetMask = new IPAddress((long)forwardTable.Table[i].dwForwardMask);
            outcome[i].GatewayIp = new IPAddress((long)forwardTable.Table[i].dwForwardNextHop);
            outcome[i].InterfaceIndex = Convert.ToInt32(forwardTable.Table[i].dwForwardIfIndex);
            outcome[i].ForwardType = Convert.ToInt32(forwardTable.Table[i].dwForwardType);
            outcome[i].ForwardProtocol = Convert.ToInt32(forwardTable.Table[i].dwForwardProto);
            outcome[i].ForwardAge = Convert.ToInt32(forwardTable.Table[i].dwForwardAge);
            outcome[i].Metric = Convert.ToInt32(forwardTable.Table[i].dwForwardMetric1);
        }

        return Task.FromResult(outcome.ToArray());
    }

    private static int CountIpMask(IPAddress netMask)
    {
        uint v = (uint)IPAddress.NetworkToHostOrder((int)BitConverter.ToUInt32(netMask.GetAddressBytes(), 0));
        int c; // c accumulates the total bits set in v
        for (c = 0; v != 0; c++)
        {
            v &= (v - 1); // clear the least significant bit set
        }
        return c;
    }

    private async Task<ErrorMessage> SetDns(uint deviceId, params string[] dnsAddresses)
    {
        int i = 0;

        while (i < dnsAddresses.Length)
        {
            // The first address replaces the interface's static list with set, and later ones are
            // appended with add in array order. validate=no skips netsh's validation of each
            // server.
            var cmd = i == 0
                ? $"interface ipv4 set dnsservers {deviceId} {dnsAddresses[i]} validate=no source=static"
                : $"interface ipv4 add dnsservers {deviceId} {dnsAddresses[i]} validate=no";

            var result = await _commandRunner.RunCommand("netsh", cmd).ConfigureAwait(false);
            if (!result.IsSuccess)
            {
                // Any failed netsh call ends the loop with DnsSetupError. An empty address list
                // runs no command and returns ErrorMessage.Empty.
                return new("Fail to add DNS IP.", ErrorCode.DnsSetupError);
            }
            i++;
        }
        return ErrorMessage.Empty;
    }
}
