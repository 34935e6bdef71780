/*
 * Declares P/Invoke bindings to three stdcall exports of a native control library: start with
 * arguments, stop, and a started query, each returning an int.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BrareVan.TalbeZo.API.Wrapper;

[ExcludeFromCodeCoverage]
static class TalbeZoControlDll
{
    const string TalbeZoControlDllName = "talbezocontrol.dll";

    /// <summary>
    /// The count is passed separately from the array, and each string is marshalled as a UTF-16
    /// pointer.
    /// </summary>
    [DllImport(TalbeZoControlDllName, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode,
        EntryPoint = "talbezo_start")]
    public static extern int TalbeZoStart(uint argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] argv);

    [DllImport(TalbeZoControlDllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "talbezo_stop")]
    public static extern int TalbeZoStop();

    [DllImport(TalbeZoControlDllName, CallingConvention = CallingConvention.StdCall, EntryPoint = "talbezo_started")]
    public static extern int TalbeZoStarted();
}
