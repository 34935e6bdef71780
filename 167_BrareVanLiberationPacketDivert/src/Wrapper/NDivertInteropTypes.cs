using System;
using System.Runtime.InteropServices;
using BrareVan.Liberation.PacketDivert.Models;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    /// <summary>An app as the split calls take it: its path and the command line that tells it apart.</summary>
    public readonly struct NDivertPathArgs(string path, string cmd)
    {
        public string Path { get; } = path;

        public string Cmd { get; } = cmd;
    }

    /// <summary>What the driver does with a group's traffic, with the address it binds to.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct NDivertGroupRule
    {
        public NDivertGroupRuleId RuleId;

        public NDivertBindAddress BindAddress;

        public static NDivertGroupRule CreateModifyBindAddressRule(IpAddressConfiguration ipAddressConfiguration) => new()
        {
            RuleId = NDivertGroupRuleId.ModifyBindAddress,
            BindAddress = NDivertBindAddress.Create(ipAddressConfiguration),
        };
    }

    [StructLayout(LayoutKind.Explicit, Size = 40)]
    public struct NDivertVersionInfoStruct
    {
        [FieldOffset(0)] public ushort AbiMajor;
        [FieldOffset(2)] public ushort AbiMinor;
        [FieldOffset(4)] public ushort SysMajor;
        [FieldOffset(6)] public ushort SysMinor;
        [FieldOffset(8)] public uint SysBuild;
        [FieldOffset(16)] public IntPtr BuildTime;
        [FieldOffset(24)] public IntPtr GitCommit;
        [FieldOffset(32)] public IntPtr GitBranch;

        public readonly string GetBuildTime() => Marshal.PtrToStringAnsi(BuildTime);
        public readonly string GetGitCommit() => Marshal.PtrToStringAnsi(GitCommit);
        public readonly string GetGitBranch() => Marshal.PtrToStringAnsi(GitBranch);
    }
}

namespace Vanara.PInvoke
{
    /// <summary>Hand-written for Vanara.PInvoke.AdvApi32 (not served): the service values the installer passes.</summary>
    public static class AdvApi32
    {
        public static class ServiceTypes { public const uint SERVICE_KERNEL_DRIVER = 0x1; }

        public static class ServiceStartType { public const uint SERVICE_AUTO_START = 0x2; }

        public static class ServiceErrorControlType { public const uint SERVICE_ERROR_NORMAL = 0x1; }
    }
}
