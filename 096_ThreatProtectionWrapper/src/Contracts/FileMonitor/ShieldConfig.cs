/*
 * Native configuration handed by value to the filter library. Fields keep declaration order and
 * each flag is marshaled as a single byte, so the layout matches the native struct.
 */
using System.Runtime.InteropServices;
using ThreatProtectionService.Infrastructure;

namespace ThreatProtection.Wrapper.Contracts.FileMonitor;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public struct ShieldConfig
{
    [MarshalAs(UnmanagedType.U1)]
    public bool ReportOnOpen;
    [MarshalAs(UnmanagedType.U1)]
    public bool ReportOnClose;
    [MarshalAs(UnmanagedType.U1)]
    public bool ReportADS;
    [MarshalAs(UnmanagedType.U1)]
    public bool BrowsersOnly;
    /// <summary>
    /// Inlined as a fixed 1024-character buffer; longer values are truncated when marshaled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
    public string Extensions;
    public uint Timeout;
    public uint NetworkTimeout;
    public string QuarantineFolder;
    public string SecureTempFolder;
}
