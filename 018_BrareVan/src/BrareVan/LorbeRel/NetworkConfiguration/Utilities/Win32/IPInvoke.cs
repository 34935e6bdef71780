/*
 * Wraps three IP Helper calls that read or write an address or interface row passed by ref and
 * return a WIN32_ERROR status.
 */
using global::Windows.Win32.Foundation;
using global::Windows.Win32.NetworkManagement.IpHelper;

namespace BrareVan.LorbeRel.NetworkConfiguration.Utilities.Win32;

internal interface IPInvoke
{
    WIN32_ERROR GetUnicastIpAddressEntry(ref MIB_UNICASTIPADDRESS_ROW row);
    WIN32_ERROR SetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW row);
    WIN32_ERROR GetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW row);
}
