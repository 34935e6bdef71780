using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    /// <summary>
    /// NDivertControl.dll entry points of the v1 driver API. Each returns a Win32 result code; zero
    /// is success.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal static class NDivertControlWrapper
    {
        private const string Dll = "NDivertControl.dll";

        [DllImport(Dll, EntryPoint = "NDivert_AcquireDriver")] public static extern int NDivertAcquireDriver(ref IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_ReleaseDriver")] public static extern int NDivertReleaseDriver(ref IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_AcquireError", CharSet = CharSet.Ansi)] public static extern IntPtr NDivertAcquireError(int errorCode);
        [DllImport(Dll, EntryPoint = "NDivert_ReleaseError")] public static extern void NDivertReleaseError(IntPtr error);
        [DllImport(Dll, EntryPoint = "NDivert_AcquireVersionInfo")] public static extern int NDivertAcquireVersionInfo(IntPtr driverHandle, ref NDivertVersionInfoStruct versionInfo);
        [DllImport(Dll, EntryPoint = "NDivert_ReleaseVersionInfo")] public static extern int NDivertReleaseVersionInfo(IntPtr driverHandle, ref NDivertVersionInfoStruct versionInfo);

        [DllImport(Dll, EntryPoint = "NDivert_DriverStart")] public static extern int NDivertDriverStart(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_DriverStop")] public static extern int NDivertDriverStop(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_LoadConfiguration")] public static extern int NDivertLoadConfiguration(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_SaveConfiguration")] public static extern int NDivertSaveConfiguration(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupReset")] public static extern int NDivertGroupReset(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupBeginTransaction")] public static extern int NDivertGroupBeginTransaction(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupAbortTransaction")] public static extern int NDivertGroupAbortTransaction(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupCommitTransaction")] public static extern int NDivertGroupCommitTransaction(IntPtr driverHandle);

        [DllImport(Dll, EntryPoint = "NDivert_LocalNetworkBlockEnable")] public static extern int NDivertLocalNetworkBlockEnable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_LocalNetworkBlockDisable")] public static extern int NDivertLocalNetworkBlockDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsLocalNetworkBlockEnabled")] public static extern int NDivertIsLocalNetworkBlockEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_KillswitchEnable")]
        public static extern int NDivertKillswitchEnable(IntPtr driverHandle, long[] luids, UIntPtr luidCount, IntPtr[] apps, UIntPtr appCount, uint[] ips, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);
        [DllImport(Dll, EntryPoint = "NDivert_KillswitchDisable")] public static extern int NDivertKillswitchDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsKillswitchEnabled")] public static extern int NDivertIsKillswitchEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_LeakBlockEnable")]
        public static extern int NDivertLeakBlockEnable(IntPtr driverHandle, long[] luids, UIntPtr luidCount, IntPtr[] apps, UIntPtr appCount, uint[] ips, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);
        [DllImport(Dll, EntryPoint = "NDivert_LeaksBlockDisable")] public static extern int NDivertLeaksBlockDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsLeaksBlockEnabled")] public static extern int NDivertIsLeaksBlockEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_TemporaryLeakBlockEnable")]
        public static extern int TemporaryLeakBlockEnable(IntPtr driverHandle, long[] luids, UIntPtr luidCount, IntPtr[] apps, UIntPtr appCount, uint[] ips, UIntPtr ipCount, [MarshalAs(UnmanagedType.Bool)] bool allowIncomingConnections);
        [DllImport(Dll, EntryPoint = "NDivert_TemporaryLeakBlockDisable")] public static extern int TemporaryLeakBlockDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsTemporaryLeakBlockEnabled")] public static extern int IsTemporaryLeakBlockEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_MeshnetLayersEnable")] public static extern int NDivertMeshnetLayersEnable(IntPtr driverHandle, long[] luids, UIntPtr luidCount, uint[] ips, UIntPtr ipCount);
        [DllImport(Dll, EntryPoint = "NDivert_MeshnetLayersDisable")] public static extern int NDivertMeshnetLayersDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsMeshnetLayersEnabled")] public static extern int NDivertIsMeshnetLayersEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_ThreatProtectionLayersEnable", CharSet = CharSet.Unicode)] public static extern int NDivertThreatProtectionLayersEnable(IntPtr driverHandle, string pathToExecutable);
        [DllImport(Dll, EntryPoint = "NDivert_ThreatProtectionLayersDisable")] public static extern int NDivertThreatProtectionLayersDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsThreatProtectionLayersEnabled")] public static extern int NDivertIsThreatProtectionLayersEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_SplitEnable")]
        public static extern int NDivertSplitEnable(IntPtr driverHandle, ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, [MarshalAs(UnmanagedType.Bool)] bool splitForApps, IntPtr[] splitApps, UIntPtr splitAppCount, IntPtr[] whitelistedApps, UIntPtr whitelistedAppCount);
        [DllImport(Dll, EntryPoint = "NDivert_SplitDisable")] public static extern int NDivertSplitDisable(IntPtr driverHandle);
        [DllImport(Dll, EntryPoint = "NDivert_IsSplitEnabled")] public static extern int NDivertIsSplitEnabled(IntPtr driverHandle, ref bool enabled);

        [DllImport(Dll, EntryPoint = "NDivert_GetInterfaceLuidFromName", CharSet = CharSet.Unicode)] public static extern int NDivertGetInterfaceLuidFromName(string adapterName, ref IntPtr luids, ref int luidCount);

        [DllImport(Dll, EntryPoint = "NDivert_GroupCreate")] public static extern int NDivertGroupCreate(IntPtr driverHandle, Guid groupHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupDestroy")] public static extern int NDivertGroupDestroy(IntPtr driverHandle, Guid groupHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupGetDefaultHandle")] public static extern int NDivertGroupGetDefaultHandle(IntPtr driverHandle, ref Guid groupHandle);
        [DllImport(Dll, EntryPoint = "NDivert_GroupAddExecutable")] public static extern int NDivertGroupAddExecutable(IntPtr driverHandle, Guid groupHandle, IntPtr path);
        [DllImport(Dll, EntryPoint = "NDivert_GroupAddExecutableCommandLine")] public static extern int NDivertGroupAddExecutableCommandLine(IntPtr driverHandle, Guid groupHandle, IntPtr path, IntPtr commandLine);
        [DllImport(Dll, EntryPoint = "NDivert_GroupDelExecutable")] public static extern int NDivertGroupDelExecutable(IntPtr driverHandle, Guid groupHandle, IntPtr path);
        [DllImport(Dll, EntryPoint = "NDivert_GroupAcquireGroupList")] public static extern int NDivertGroupAcquireGroupList(IntPtr driverHandle, ref NDivertGroupHandleList groupList);
        [DllImport(Dll, EntryPoint = "NDivert_GroupReleaseGroupList")] public static extern int NDivertGroupReleaseGroupList(IntPtr driverHandle, NDivertGroupHandleList groupList);
        [DllImport(Dll, EntryPoint = "NDivert_GroupGetRule")] public static extern int NDivertGroupGetRule(IntPtr driverHandle, Guid groupHandle, ref NDivertGroupRule rule);
        [DllImport(Dll, EntryPoint = "NDivert_GroupSetRule")] public static extern int NDivertGroupSetRule(IntPtr driverHandle, Guid groupHandle, ref NDivertGroupRule rule);
        [DllImport(Dll, EntryPoint = "NDivert_GroupSetWeight")] public static extern int NDivertGroupSetWeight(IntPtr driverHandle, Guid groupHandle, byte weight);
        [DllImport(Dll, EntryPoint = "NDivert_SetSublayerWeight")] public static extern int NDivertSetSublayerWeight(IntPtr driverHandle, short weight);
    }
}
