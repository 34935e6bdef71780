using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Networking.WinSock;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct IN6_ADDR
{
    internal _u_e__Union u;

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    [StructLayout(LayoutKind.Explicit)]
    internal struct _u_e__Union
    {
        [FieldOffset(0)]
        internal __byte_16 Byte;

        [FieldOffset(0)]
        internal __ushort_8 Word;
    }
}
