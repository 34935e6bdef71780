// Hand-written stand-ins for the CsWin32 output (not served) that the WinSock structs in this folder use.
using System.Runtime.CompilerServices;

namespace Windows.Win32
{
    [InlineArray(16)] internal struct __byte_16 { private byte _0; }

    [InlineArray(8)] internal struct __ushort_8 { private ushort _0; }
}

namespace Windows.Win32.Foundation
{
    [InlineArray(8)] internal struct __CHAR_8 { private sbyte _0; }
}

namespace Windows.Win32.Networking.WinSock
{
    internal struct SCOPE_ID
    {
        internal uint Value;
    }
}
