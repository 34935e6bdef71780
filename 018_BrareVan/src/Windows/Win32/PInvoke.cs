using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.IpHelper;

namespace Windows.Win32;

[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal static class PInvoke
{
    /// <summary>Retrieves information for a unicast IP address entry on the local computer.</summary>
    /// <param name="Row">
    /// <para>Type: <b>PMIB_UNICASTIPADDRESS_ROW</b> A pointer to a MIB_UNICASTIPADDRESS_ROW structure that receives information for the unicast IP address entry. Prior to calling <b>GetUnicastIpAddressEntry</b>, the caller can
    /// partially populate some members of the  <a href="/windows/win32/api/netioapi/ns-netioapi-mib_unicastipaddress_row">MIB_UNICASTIPADDRESS_ROW</a> structure to enable searching the unicast IP address table. Please find more information on the function reference page. </para>
    /// </param>
    /// <returns>
    /// <para>Type: <b>NETIOAPI_API</b> If the function succeeds, the return value is <b>NO_ERROR</b>. If the function fails, the return value is one of the following error codes.</para>
    /// <para>To retrieve the corresponding error message, use the <a href="/windows/desktop/api/winbase/nf-winbase-formatmessage">FormatMessage</a>  function with the FORMAT_MESSAGE_FROM_SYSTEM flag turned on.</para>
    /// <para>For a complete list of the error codes that the IP Helper API functions return, see <a href="/windows/desktop/api/iprtrmib/ns-iprtrmib-error_codes">IP Helper API Return Value Error Codes</a>.</para>
    /// </returns>
    /// <remarks>
    /// <para>This function obtains information about a unicast address table entry such as the metric value for the Internet Protocol version 6 (IPv6) address, the time duration in seconds since the address was added to an interface, and the time duration in seconds since the address was preferred.</para>
    /// <para>The content of the row specifies which entry is queried. Prior to the call, the <i>Row</i> structure should be partially filled in first. Specifically, either <b>InterfaceLuid</b> and <b>Address</b>, or <b>InterfaceIndex</b> and <b>Address</b> should be filled in. The purpose of this parameter is to specify the IP address entry being queried.</para>
    /// <para>For a detailed description of Internet Protocol version 6 (IPv6) address attributes, refer to RFC 4293 at https://datatracker.ietf.org/doc/html/rfc4293.</para>
    /// <para>To retrieve a single IP address entry, the application can call the  <a href="/windows/desktop/api/netioapi/nf-netioapi-getunicastipaddressentry">GetUnicastIpAddressEntry</a> function directly. For retrieving a list of IP address entries, check out the  <a href="/windows/desktop/api/netioapi/nf-netioapi-getunicastipaddresstable">GetUnicastIpAddressTable</a> function.</para>
    /// </remarks>
    [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static extern unsafe WIN32_ERROR GetUnicastIpAddressEntry(MIB_UNICASTIPADDRESS_ROW* Row);

    /// <summary>Sets the configurable parameters for an Internet Protocol version 4 (IPv4) or IPv6 interface.</summary>
    /// <param name="Row">
    /// <para>Type: <b>PMIB_IPINTERFACE_ROW</b> A pointer to a MIB_IPINTERFACE_ROW structure that contains information that identifies the IPv4 or IPv6 interface and the configurable parameters to set. The caller should call the  <a href="/windows/win32/api/netioapi/nf-netioapi-getipinterfaceentry">GetIpInterfaceEntry</a> function to populate the settings in the structure, and make changes as needed before setting the structure.</para>
    /// </param>
    /// <returns>
    /// <para>Type: <b>NETIOAPI_API</b> If the function succeeds, the return value is <b>NO_ERROR</b>. If the function fails, the return value is one of the following error codes.</para>
    /// <para>To retrieve the corresponding error message, use the <a href="/windows/desktop/api/winbase/nf-winbase-formatmessage">FormatMessage</a>  function with the FORMAT_MESSAGE_FROM_SYSTEM flag turned on.</para>
    /// <para>For a complete list of the error codes that the IP Helper API functions return, see <a href="/windows/desktop/api/iprtrmib/ns-iprtrmib-error_codes">IP Helper API Return Value Error Codes</a>.</para>
    /// </returns>
    /// <remarks>
    /// <para>Some configurable parameters (such as <b>DadTransmits</b>, <b>RouterDiscoveryBehavior</b>, and <b>DadRetries</b>) are global settings for an interface (as opposed to per neighbor parameters). These global parameters apply to IPv6.</para>
    /// <para>The <b>Row</b> structure must be initialized by calling the <a href="/windows/win32/api/netioapi/nf-netioapi-getipinterfaceentry">GetIpInterfaceEntry</a> method prior to calling this method.</para>
    /// </remarks>
    [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static extern unsafe WIN32_ERROR SetIpInterfaceEntry(MIB_IPINTERFACE_ROW* Row);

    /// <summary>Retrieves the configurable settings for an IP interface entry for either Internet Protocol version 4 (IPv4) or IPv6.</summary>
    /// <param name="Row">
    /// <para>Type: <b>PMIB_IPINTERFACE_ROW</b> A pointer to a  <a href="/windows/win32/api/netioapi/ns-netioapi-mib_ipinterface_row">MIB_IPINTERFACE_ROW</a> structure that receives information about an IP interface. The caller passes a pointer to a MIB_IPINTERFACE_ROW structure that contains the index value or the locally unique identifier (LUID) of the interface to query. The parameters of importance are Family, InterfaceLuid or InterfaceIndex, and if possible SitePrefixLength. The InterfaceLuid and InterfaceIndex both uniquely identify the interface independent of IP protocol. Thus, both fields can be set on input to GetIpInterfaceEntry. However, as a matter of convenience, the stack derives one from the other; thus, it is only necessary to set one or the other. When calling GetIpInterfaceEntry, there is no need to call InitializeIpInterfaceEntry prior to this call. The reason no initialization is needed is that the function makes use of the Family, InterfaceLuid, InterfaceIndex, and SitePrefixLength fields themselves to fill in the rest of the MIB_IPINTERFACE_ROW structure.</para>
    /// </param>
    /// <returns>
    /// <para>Type: <b>NETIOAPI_API</b> If the function succeeds, the return value is <b>NO_ERROR</b>. If the function fails, the return value is one of the following error codes.</para>
    /// <para>To retrieve the corresponding error message, use the <a href="/windows/desktop/api/winbase/nf-winbase-formatmessage">FormatMessage</a>  function with the FORMAT_MESSAGE_FROM_SYSTEM flag turned on.</para>
    /// <para>For a complete list of the error codes that the IP Helper API functions return, see <a href="/windows/desktop/api/iprtrmib/ns-iprtrmib-error_codes">IP Helper API Return Value Error Codes</a>.</para>
    /// </returns>
    /// <remarks>
    /// <para>Please note that the output buffer might return other available entry in case there is no exact match to the input.</para>
    /// </remarks>
    [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
    [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
    [SupportedOSPlatform("windows6.0.6000")]
    internal static extern unsafe WIN32_ERROR GetIpInterfaceEntry(MIB_IPINTERFACE_ROW* Row);

    /// <inheritdoc cref="GetUnicastIpAddressEntry(MIB_UNICASTIPADDRESS_ROW*)"/>
    [SupportedOSPlatform("windows6.0.6000")]
    [OverloadResolutionPriority(1)]
    internal static unsafe WIN32_ERROR GetUnicastIpAddressEntry(ref MIB_UNICASTIPADDRESS_ROW Row)
    {
        fixed (MIB_UNICASTIPADDRESS_ROW* pRow = &Row)
        {
            return GetUnicastIpAddressEntry(pRow);
        }
    }

    /// <inheritdoc cref="SetIpInterfaceEntry(MIB_IPINTERFACE_ROW*)"/>
    [SupportedOSPlatform("windows6.0.6000")]
    [OverloadResolutionPriority(1)]
    internal static unsafe WIN32_ERROR SetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW Row)
    {
        fixed (MIB_IPINTERFACE_ROW* pRow = &Row)
        {
            return SetIpInterfaceEntry(pRow);
        }
    }

    /// <inheritdoc cref="GetIpInterfaceEntry(MIB_IPINTERFACE_ROW*)"/>
    [SupportedOSPlatform("windows6.0.6000")]
    [OverloadResolutionPriority(1)]
    internal static unsafe WIN32_ERROR GetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW Row)
    {
        fixed (MIB_IPINTERFACE_ROW* pRow = &Row)
        {
            return GetIpInterfaceEntry(pRow);
        }
    }
}
