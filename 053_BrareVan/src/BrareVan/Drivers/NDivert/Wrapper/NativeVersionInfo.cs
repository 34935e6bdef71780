/*
 * Receives the driver's version record in a fixed 40-byte layout whose three IntPtr fields point
 * to ANSI strings that the getters read. NDivertWrapper fills it with AcquireVersionInfo and
 * passes the same struct to ReleaseVersionInfo.
 */
using System;
using System.Runtime.InteropServices;

namespace BrareVan.Drivers.NDivert.Wrapper
{
    [StructLayout(LayoutKind.Explicit, Size = 40)]
    public struct NativeVersionInfo
    {
        [FieldOffset(0)]
        public ushort AbiMajor;

        [FieldOffset(2)]
        public ushort AbiMinor;

        [FieldOffset(4)]
        public ushort SysMajor;

        [FieldOffset(6)]
        public ushort SysMinor;

        [FieldOffset(8)]
        public uint SysBuild;

        /// <summary>
        /// Offsets 12 to 15 are unused, so the pointers start on an 8-byte boundary and sit 8 bytes
        /// apart, matching 64-bit pointer size.
        /// </summary>
        [FieldOffset(16)]
        public IntPtr BuildTime;

        [FieldOffset(24)]
        public IntPtr GitCommit;

        [FieldOffset(32)]
        public IntPtr GitBranch;

        /// <summary>
        /// Marshal.PtrToStringAnsi returns null for a zero pointer, and VersionInfo replaces such
        /// nulls with placeholder text.
        /// </summary>
        public readonly string GetBuildTime() => Marshal.PtrToStringAnsi(BuildTime);
        public readonly string GetGitCommit() => Marshal.PtrToStringAnsi(GitCommit);
        public readonly string GetGitBranch() => Marshal.PtrToStringAnsi(GitBranch);
    }
}
