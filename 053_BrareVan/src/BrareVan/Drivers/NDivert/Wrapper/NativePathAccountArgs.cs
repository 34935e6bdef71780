/*
 * Native mirror of NDivertPathAccountArgs whose three strings are marshalled as pointers to UTF-16
 * strings. Field order fixes the native layout, so Path, StartupArgs and AccountName must stay in
 * this sequence.
 */
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Drivers.NDivert.Wrapper
{
    internal readonly struct NativePathAccountArgs
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public readonly string Path;

        [MarshalAs(UnmanagedType.LPWStr)]
        public readonly string StartupArgs;

        [MarshalAs(UnmanagedType.LPWStr)]
        public readonly string AccountName;

        public NativePathAccountArgs(NDivertPathAccountArgs args)
        {
            Path = args.Path;
            StartupArgs = args.StartupArgs;
            AccountName = args.AccountName;
        }
    }
}
