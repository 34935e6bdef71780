// Hand-written replacement for the few Vanara.PInvoke.IpHlpApi / Ws2_32 types the route listener and checker
// use (those Vanara packages are not served). Layouts follow netioapi.h / ws2def.h.
using System.Runtime.InteropServices;

namespace Vanara.PInvoke;

public static class Ws2_32
{
    public enum ADDRESS_FAMILY : ushort
    {
        AF_UNSPEC = 0,
        AF_INET = 2,
        AF_INET6 = 23
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct IN_ADDR
    {
        public uint S_addr;

        public byte[] S_un_b => BitConverter.GetBytes(S_addr);
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct SOCKADDR_IN
    {
        public ADDRESS_FAMILY sin_family;
        public ushort sin_port;
        public IN_ADDR sin_addr;
        public ulong sin_zero;
    }

    [StructLayout(LayoutKind.Explicit, Size = 28)]
    public struct SOCKADDR_INET
    {
        [FieldOffset(0)] public SOCKADDR_IN Ipv4;
        [FieldOffset(0)] public ADDRESS_FAMILY si_family;
    }
}

public static class IpHlpApi
{
    public enum MIB_NOTIFICATION_TYPE
    {
        MibParameterNotification,
        MibAddInstance,
        MibDeleteInstance,
        MibInitialNotification
    }

    [UnmanagedFunctionPointer(CallingConvention.Winapi)]
    public delegate void PIPINTERFACE_CHANGE_CALLBACK(IntPtr CallerContext, IntPtr Row, MIB_NOTIFICATION_TYPE NotificationType);

    [StructLayout(LayoutKind.Sequential)]
    public struct IP_ADDRESS_PREFIX
    {
        public Ws2_32.SOCKADDR_INET Prefix;
        public byte PrefixLength;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MIB_IPFORWARD_ROW2
    {
        public ulong InterfaceLuid;
        public uint InterfaceIndex;
        public IP_ADDRESS_PREFIX DestinationPrefix;
        public Ws2_32.SOCKADDR_INET NextHop;
        public byte SitePrefixLength;
        public uint ValidLifetime;
        public uint PreferredLifetime;
        public uint Metric;
        public int Protocol;
        [MarshalAs(UnmanagedType.U1)] public bool Loopback;
        [MarshalAs(UnmanagedType.U1)] public bool AutoconfigureAddress;
        [MarshalAs(UnmanagedType.U1)] public bool Publish;
        [MarshalAs(UnmanagedType.U1)] public bool Immortal;
        public uint Age;
        public int Origin;
    }

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    internal static extern int NotifyRouteChange2(Ws2_32.ADDRESS_FAMILY Family, PIPINTERFACE_CHANGE_CALLBACK Callback,
        IntPtr CallerContext, [MarshalAs(UnmanagedType.U1)] bool InitialNotification, out IntPtr NotificationHandle);

    [DllImport("iphlpapi.dll", ExactSpelling = true)]
    internal static extern int GetBestInterface(uint dwDestAddr, out uint pdwBestIfIndex);
}
