using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Networking.WinSock;
/// <summary>
/// <para>Any address type such as IPv4, IPv6, etc. Do not cast variables of this type.</para>
/// </summary>
/// <remarks>
/// <see href="https://learn.microsoft.com/windows/win32/winsock/sockaddr-2">Read more on docs.microsoft.com</see>.
/// </remarks>
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct SOCKADDR_IN6
{
    /// <summary>
    /// <para>Type: <c>short</c></para>
    /// </summary>
    internal ADDRESS_FAMILY sin6_family;

    /// <summary>
    /// <para>Type: <c>u_short</c></para>
    /// <para>Transport level port number.</para>
    /// </summary>
    internal ushort sin6_port;

    /// <summary>
    /// <para>Type: <c>u_long</c></para>
    /// <para>IPv6 flow information.</para>
    /// </summary>
    internal uint sin6_flowinfo;

    /// <summary>
    /// <para>Type: <c>IN6_ADDR</c></para>
    /// </summary>
    internal IN6_ADDR sin6_addr;

    /// <summary>
    /// <para>Type: <c>Anonymous</c></para>
    /// </summary>
    internal SOCKADDR_IN6._Anonymous_e__Union Anonymous;

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    [StructLayout(LayoutKind.Explicit)]
    internal struct _Anonymous_e__Union
    {
        [FieldOffset(0)]
        internal uint sin6_scope_id;

        [FieldOffset(0)]
        internal SCOPE_ID sin6_scope_struct;
    }
}
