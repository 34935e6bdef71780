using System.CodeDom.Compiler;
using Windows.Win32.Foundation;

namespace Windows.Win32.Networking.WinSock;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct SOCKADDR_IN
{
    /// <summary>
    /// <para>Type: <c>short</c></para>
    /// <para>Address family. Must be AF_INET.</para>
    /// </summary>
    internal ADDRESS_FAMILY sin_family;

    /// <summary>
    /// <para>Type: <c>u_short</c></para>
    /// <para>Transport level port number.</para>
    /// </summary>
    internal ushort sin_port;

    /// <summary>
    /// <para>Type: <c>IN_ADDR</c></para>
    /// <para>IP address.</para>
    /// </summary>
    internal IN_ADDR sin_addr;

    /// <summary>
    /// <para>Type: <c>CHAR[8]</c></para>
    /// <para>Padding to make structure the same size as SOCKADDR.</para>
    /// </summary>
    internal __CHAR_8 sin_zero;
}
