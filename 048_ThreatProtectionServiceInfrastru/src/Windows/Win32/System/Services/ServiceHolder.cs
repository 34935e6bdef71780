/*
 * Mirrors the Win32 service start-type and error-control values, as used when creating or
 * reconfiguring a service.
 */
using ThreatProtectionService.Infrastructure.Windows.NativeStruct;
using Windows.Win32.System.Services;

namespace Windows.Win32.System.Services
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.333+1404ffd3a1.RR")]
    internal enum SERVICE_START_TYPE : uint
    {
        SERVICE_AUTO_START = 2u,
        SERVICE_BOOT_START = 0u,
        SERVICE_DEMAND_START = 3u,
        SERVICE_DISABLED = 4u,
        SERVICE_SYSTEM_START = 1u,
        /// <summary>
        /// 4294967295 is uint.MaxValue, which Win32 uses to leave the setting unchanged.
        /// </summary>
        SERVICE_NO_CHANGE = 4294967295u,
    }

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.333+1404ffd3a1.RR")]
    internal enum SERVICE_ERROR : uint
    {
        SERVICE_ERROR_CRITICAL = 3u,
        SERVICE_ERROR_IGNORE = 0u,
        SERVICE_ERROR_NORMAL = 1u,
        SERVICE_ERROR_SEVERE = 2u,
        SERVICE_NO_CHANGE = 4294967295u,
    }
}
