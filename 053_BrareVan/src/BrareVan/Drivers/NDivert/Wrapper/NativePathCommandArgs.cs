/*
 * Native mirror of NDivertPathCommandArgs that marshals Path and StartupArgs as UTF-16 string
 * pointers in this field order, copying both from the managed model.
 */
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Drivers.NDivert.Wrapper
{
    internal readonly struct NativePathCommandArgs
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public readonly string Path;

        [MarshalAs(UnmanagedType.LPWStr)]
        public readonly string StartupArgs;

        public NativePathCommandArgs(NDivertPathCommandArgs args)
        {
            Path = args.Path;
            StartupArgs = args.StartupArgs;
        }
    }
}
