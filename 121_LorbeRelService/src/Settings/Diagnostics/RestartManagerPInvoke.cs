// Hand-written in place of the CsWin32-generated Restart Manager bindings (rstrtmgr.dll), which FileHoldingProcessLookup calls.
using System;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.System.RestartManager;

namespace Windows.Win32
{
    internal static unsafe class PInvoke
    {
        internal static WIN32_ERROR RmStartSession(out uint pSessionHandle, Span<char> strSessionKey)
        {
            fixed (char* key = strSessionKey)
                return RmStartSession(out pSessionHandle, 0, key);
        }

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern WIN32_ERROR RmStartSession(out uint pSessionHandle, uint dwSessionFlags, char* strSessionKey);

        internal static WIN32_ERROR RmRegisterResources(uint dwSessionHandle, string[] rgsFileNames, RM_UNIQUE_PROCESS[]? rgApplications, string[]? rgsServiceNames) =>
            RmRegisterResources(dwSessionHandle, (uint)rgsFileNames.Length, rgsFileNames, (uint)(rgApplications?.Length ?? 0), rgApplications, (uint)(rgsServiceNames?.Length ?? 0), rgsServiceNames);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        private static extern WIN32_ERROR RmRegisterResources(uint dwSessionHandle, uint nFiles, string[] rgsFileNames, uint nApplications, RM_UNIQUE_PROCESS[]? rgApplications, uint nServices, string[]? rgsServiceNames);

        [DllImport("rstrtmgr.dll", CharSet = CharSet.Unicode)]
        internal static extern WIN32_ERROR RmGetList(uint dwSessionHandle, out uint pnProcInfoNeeded, ref uint pnProcInfo, [In, Out] RM_PROCESS_INFO[]? rgAffectedApps, out uint lpdwRebootReasons);

        [DllImport("rstrtmgr.dll")]
        internal static extern WIN32_ERROR RmEndSession(uint dwSessionHandle);
    }
}

namespace Windows.Win32.Foundation
{
    internal enum WIN32_ERROR : uint
    {
        ERROR_SUCCESS = 0,
        ERROR_MORE_DATA = 234,
    }
}

namespace Windows.Win32.System.RestartManager
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct RM_UNIQUE_PROCESS
    {
        public uint dwProcessId;
        public global::System.Runtime.InteropServices.ComTypes.FILETIME ProcessStartTime;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct RM_PROCESS_INFO
    {
        public RM_UNIQUE_PROCESS Process;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)] public string strAppName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)] public string strServiceShortName;
        public int ApplicationType;
        public uint AppStatus;
        public uint TSSessionId;
        public int bRestartable;
    }
}
