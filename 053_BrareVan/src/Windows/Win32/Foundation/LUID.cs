using System.CodeDom.Compiler;

namespace Windows.Win32.Foundation;
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct LUID
{
    /// <summary>
    /// <para>Type: <c>DWORD</c></para>
    /// </summary>
    internal uint LowPart;

    /// <summary>
    /// <para>Type: <c>LONG</c></para>
    /// </summary>
    internal int HighPart;

}
