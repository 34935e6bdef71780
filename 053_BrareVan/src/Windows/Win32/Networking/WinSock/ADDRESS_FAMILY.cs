using System.CodeDom.Compiler;

namespace Windows.Win32.Networking.WinSock;
/// <summary>
/// Address families.
/// <para>
/// If you seek access to the EUI-64 embedded in locally administered IPv6 unicast addresses, use SIO_ADDRESS_LIST_QUERY, IP_ADAPTER_ADDRESSES, or the GetAdaptersAddresses function.
/// </para>
/// </summary>
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal enum ADDRESS_FAMILY : ushort
{
    /// <summary>
    /// Unspecified.
    /// </summary>
    AF_UNSPEC = 0,

    /// <summary>
    /// Internetwork: UDP, TCP, and so on.
    /// </summary>
    AF_INET = 2,

    /// <summary>
    /// Internetwork Version 6.
    /// </summary>
    AF_INET6 = 23,

}
