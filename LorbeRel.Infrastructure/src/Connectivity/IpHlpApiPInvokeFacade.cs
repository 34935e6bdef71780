using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Connectivity;

/// <summary>
/// iphlpapi on Windows. Elsewhere (no IP helper) route changes are not notified, and the best interface is
/// the first one that is up, not loopback, and has an IPv4 gateway.
/// </summary>
public class IpHlpApiPInvokeFacade : IIpHlpApiPInvokeFacade
{
    private const int ErrorNotFound = 1168;

    public int NotifyRouteChange(Ws2_32.ADDRESS_FAMILY family, IpHlpApi.PIPINTERFACE_CHANGE_CALLBACK callback, IntPtr callerContext,
        bool initialNotification, out IntPtr notificationHandle)
    {
        notificationHandle = IntPtr.Zero;
        return OperatingSystem.IsWindows()
            ? IpHlpApi.NotifyRouteChange2(family, callback, callerContext, initialNotification, out notificationHandle)
            : 0;
    }

    public int GetBestInterface(uint destinationAddress, out uint interfaceIndex)
    {
        if (OperatingSystem.IsWindows())
            return IpHlpApi.GetBestInterface(destinationAddress, out interfaceIndex);

        var best = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
            n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
            && n.GetIPProperties().GatewayAddresses.Any(g => g.Address.AddressFamily == AddressFamily.InterNetwork && !g.Address.Equals(IPAddress.Any)));
        interfaceIndex = best is null ? 0 : (uint)best.GetIPProperties().GetIPv4Properties().Index;
        return best is null ? ErrorNotFound : 0;
    }
}
