using System.Net;
using System.Runtime.InteropServices;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Drivers.NDivert.Wrapper;

[StructLayout(LayoutKind.Sequential)]
public struct NativeVersionInfo2
{
    public ushort AbiMajor;
    public ushort AbiMinor;
    public uint AbiBuild;
    public ushort SysMajor;
    public ushort SysMinor;
    public uint SysBuild;
    public IntPtr BuildTime;
    public IntPtr GitCommit;
    public IntPtr GitBranch;

    public readonly string? GetBuildTime() => Marshal.PtrToStringAnsi(BuildTime);
    public readonly string? GetGitCommit() => Marshal.PtrToStringAnsi(GitCommit);
    public readonly string? GetGitBranch() => Marshal.PtrToStringAnsi(GitBranch);
}

internal readonly struct NativePathAccountArgsAndChild
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public readonly string Path;

    [MarshalAs(UnmanagedType.LPWStr)]
    public readonly string? StartupArgs;

    [MarshalAs(UnmanagedType.LPWStr)]
    public readonly string AccountName;

    [MarshalAs(UnmanagedType.Bool)]
    public readonly bool ProcessChildInherit;

    public NativePathAccountArgsAndChild(NDivertPathAccountArgsAndChild args)
    {
        Path = args.Path;
        StartupArgs = args.StartupArgs;
        AccountName = args.AccountName;
        ProcessChildInherit = args.ProcessChildInherit;
    }
}

[StructLayout(LayoutKind.Sequential)]
internal struct NativeIpv4RangeAddress(IpAddressRange range)
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] Low = range.Low.GetAddressBytes();

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public byte[] High = range.High.GetAddressBytes();
}

[StructLayout(LayoutKind.Sequential)]
internal struct NativeIpv6RangeAddress(IpAddressRange range)
{
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U2)]
    public ushort[] Low = range.Low.GetAddressBytes().ConvertAddressBytesToShorts();

    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U2)]
    public ushort[] High = range.High.GetAddressBytes().ConvertAddressBytesToShorts();
}

internal static class NativeConversions
{
    public static TResult[] NDSelectToArray<T, TResult>(this T[]? source, Func<T, TResult> selector) =>
        source is null ? [] : Array.ConvertAll(source, x => selector(x));

    // Keeps the bytes in memory (network) order, as IN6_ADDR words do.
    public static ushort[] ConvertAddressBytesToShorts(this byte[] bytes) =>
        MemoryMarshal.Cast<byte, ushort>(bytes).ToArray();

    public static VersionInfo ToVersionInfo(this NativeVersionInfo info) =>
        new(new Version(info.AbiMajor, info.AbiMinor), new Version(info.SysMajor, info.SysMinor, (int)info.SysBuild),
            info.GetBuildTime(), info.GetGitCommit(), info.GetGitBranch());

    public static VersionInfo ToVersionInfo(this NativeVersionInfo2 info) =>
        new(new Version(info.AbiMajor, info.AbiMinor, (int)info.AbiBuild), new Version(info.SysMajor, info.SysMinor, (int)info.SysBuild),
            info.GetBuildTime()!, info.GetGitCommit()!, info.GetGitBranch()!);
}
