using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Networking.WinSock;
/// <summary>
/// <para>Protocol-independent socket address.</para>
/// <para>
/// Do not confuse the <c><c>SOCKADDR_INET</c></c> structure type with the <c><c>SOCKADDR</c></c> generic socket structure defined in Berkeley Software Distribution (BSD) Sockets.
/// A <c><c>SOCKADDR_INET</c></c> structure can be cast or converted to a SOCKADDR structure, but should not be confused with it.
/// </para>
/// </summary>
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
[StructLayout(LayoutKind.Explicit)]
internal struct SOCKADDR_INET
{
    /// <summary>
    /// <para>Type: <c>SOCKADDR_IN</c></para>
    /// </summary>
    [FieldOffset(0)]
    internal SOCKADDR_IN Ipv4;

    /// <summary>
    /// <para>Type: <c>SOCKADDR_IN6</c></para>
    /// </summary>
    [FieldOffset(0)]
    internal SOCKADDR_IN6 Ipv6;

    /// <summary>
    /// <para>Type: <c>ADDRESS_FAMILY</c></para>
    /// <para>AF_INET, AF_INET6, or AF_UNSPEC. For AF_UNSPEC, the address family in IPv4 is AF_INET and for IPv6 is AF_INET6.</para>
    /// </summary>
    [FieldOffset(0)]
    internal ADDRESS_FAMILY si_family;
}
