/*
 * DWM window corner choices; members take implicit values 0 to 3 in declaration order.
 */
namespace Windows.Win32.Graphics.Dwm;

[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.366+a54876f658.RR")]
internal enum DWM_WINDOW_CORNER_PREFERENCE
{
    DWMWCP_DEFAULT,
    DWMWCP_DONOTROUND,
    DWMWCP_ROUND,
    DWMWCP_ROUNDSMALL,
}
