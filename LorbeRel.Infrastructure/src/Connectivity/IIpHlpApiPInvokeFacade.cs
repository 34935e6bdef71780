using Vanara.PInvoke;

namespace LorbeRel.Infrastructure.Connectivity;

/// <summary>The IP helper calls of the route listener and checker; each returns a Win32 error code (0 on success).</summary>
public interface IIpHlpApiPInvokeFacade
{
    int NotifyRouteChange(Ws2_32.ADDRESS_FAMILY family, IpHlpApi.PIPINTERFACE_CHANGE_CALLBACK callback, IntPtr callerContext,
        bool initialNotification, out IntPtr notificationHandle);

    int GetBestInterface(uint destinationAddress, out uint interfaceIndex);
}
