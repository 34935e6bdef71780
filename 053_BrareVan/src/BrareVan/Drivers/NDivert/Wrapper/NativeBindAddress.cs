/*
 * Builds the fixed-size address pair the native driver expects from an IpAddressConfiguration,
 * with one IPv4 slot and one IPv6 slot. NDivertWrapper creates one for each split, rebind or
 * tunnel address and passes it by reference.
 */
using BrareVan.Drivers.NDivert.Models;
using System.Net;
using System.Runtime.InteropServices;

namespace BrareVan.Drivers.NDivert.Wrapper
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct NativeBindAddress
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv4;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U2)]
        public ushort[] Ipv6;

        /// <summary>
        /// GetAddressBytes is called on Ipv4 directly, so a configuration must carry a non-null
        /// Ipv4. A missing Ipv6 is replaced by IPAddress.IPv6None, so the IPv6 slot is filled even
        /// when only IPv4 is configured.
        /// </summary>
        public static NativeBindAddress Create(IpAddressConfiguration ipAddressConfiguration) => new NativeBindAddress
        {
            Ipv4 = ipAddressConfiguration.Ipv4.GetAddressBytes(),
            Ipv6 = (ipAddressConfiguration.Ipv6 ?? IPAddress.IPv6None).GetAddressBytes().ConvertAddressBytesToShorts(),
        };
    }
}
