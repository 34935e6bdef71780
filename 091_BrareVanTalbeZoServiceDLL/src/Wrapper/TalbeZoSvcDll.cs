/*
 * Binds the native talbezosvc.dll's parameterless Run and Stop exports as static methods returning
 * int.
 */
using System.Runtime.InteropServices;

namespace BrareVan.TalbeZo.Service.DLL.Wrapper;

internal static class TalbeZoSvcDll
{
    /// <summary>
    ///     TalbeZo Service DLL
    /// </summary>
    private const string TalbeZoSvcDllName = "talbezosvc.dll";

    /// <summary>
    /// ExactSpelling stops the runtime from trying A/W-suffixed names, so the export must be named
    /// exactly Run and use stdcall.
    /// </summary>
    [DllImport(TalbeZoSvcDllName, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern int Run();

    [DllImport(TalbeZoSvcDllName, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
    public static extern int Stop();
}
