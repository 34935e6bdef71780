using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.Networking.WinSock;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct IN_ADDR
{
    internal _S_un_e__Union S_un;

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    [StructLayout(LayoutKind.Explicit)]
    internal struct _S_un_e__Union
    {
        [FieldOffset(0)]
        internal _S_un_b_e__Struct S_un_b;

        [FieldOffset(0)]
        internal _S_un_w_e__Struct S_un_w;

        [FieldOffset(0)]
        internal uint S_addr;

        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct _S_un_b_e__Struct
        {
            internal byte s_b1;

            internal byte s_b2;

            internal byte s_b3;

            internal byte s_b4;
        }

        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct _S_un_w_e__Struct
        {
            internal ushort s_w1;

            internal ushort s_w2;
        }
    }
}
