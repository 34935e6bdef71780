using System;
using System.Runtime.InteropServices;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows
{
    /// <summary>
    /// Responsible for driver installing through Windows driver installation mechanism.
    /// INF installation is arranged via RunDll32.exe: https://learn.microsoft.com/en-us/previous-versions/windows/it-pro/windows-xp/bb490958(v=technet.10) 
    /// </summary>
    public class WinDriverInteractor : IWinDriverInteractor
    {
        // Install an INF section using the built-in Install section (DefaultInstall).
        // Provides the equivalent functionality to the InstallHinfSection API when called
        // via RunDll32.
        // This function allows the use of RunDLL32 command-line syntax in calling it.
        // It calls the HardwareSection entry-point of this DLL: DefaultInstall.
        // To install or uninstall, you must specify 128 as an argument, for example:
        // "DefaultInstall 128 <inf_filename>".
        private const int InternalFlag = 128;

        // https://learn.microsoft.com/en-us/windows/win32/api/setupapi/nf-setupapi-installhinfsectiona?redirectedfrom=MSDN
        [DllImport("Setupapi.dll", EntryPoint = "InstallHinfSection", CallingConvention = CallingConvention.StdCall,
            CharSet = CharSet.Unicode)]
        public static extern void InstallHinfSection(
            [In] IntPtr hwnd,
            [In] IntPtr ModuleHandle,
            [In] [MarshalAs(UnmanagedType.LPWStr)] string cmdLineBuffer,
            int nCmdShow);

        public void Install(string pathToDriver)
        {
            // The command line is split on spaces, so the path is quoted to pass it as
            // one argument.
            InstallInf($"DefaultInstall {InternalFlag} \"{pathToDriver}\"");
        }

        public void Uninstall(string pathToDriver)
        {
            InstallInf($"DefaultUninstall {InternalFlag} \"{pathToDriver}\"");
        }

        private void InstallInf(string path)
        {
            // No window handle or module is given; the call returns nothing, so failures are not
            // reported to the caller.
            InstallHinfSection(IntPtr.Zero, IntPtr.Zero, path, 0);
        }
    }
}
