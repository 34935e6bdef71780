/*
 * Implements IPInvoke by forwarding each call to the ref overloads in PInvoke, which pin the row
 * and call IPHLPAPI. The Win32 error code comes back unchanged for the caller to check.
 */
using Windows.Win32;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.IpHelper;

namespace BrareVan.LorbeRel.NetworkConfiguration.Utilities.Win32;

internal class CsWin32Wrapper : IPInvoke
{
    public WIN32_ERROR GetUnicastIpAddressEntry(ref MIB_UNICASTIPADDRESS_ROW row)
        => PInvoke.GetUnicastIpAddressEntry(ref row);

    public WIN32_ERROR SetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW row)
        => PInvoke.SetIpInterfaceEntry(ref row);

    public WIN32_ERROR GetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW row)
        => PInvoke.GetIpInterfaceEntry(ref row);
}
