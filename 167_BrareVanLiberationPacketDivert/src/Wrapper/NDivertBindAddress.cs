/*
 * Converts an IpAddressConfiguration into the address pair that EnableSplitTunneling passes by ref
 * to SplitEnable, laid out sequentially and packed at 4 bytes.
 */
using System.Runtime.InteropServices;
using BrareVan.Liberation.PacketDivert.Models;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct NDivertBindAddress
    {
        private const int Ipv6AddressLength = 16;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv4;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Ipv6AddressLength, ArraySubType = UnmanagedType.U1)]
        public byte[] Ipv6;

        /// <summary>
        /// Ipv4 bytes are taken directly; a null Ipv6 becomes sixteen zero bytes so the array still
        /// fills its slot. Each ByValArray is laid out inline at its SizeConst length of 4 and 16
        /// bytes.
        /// </summary>
        public static NDivertBindAddress Create(IpAddressConfiguration ipAddressConfiguration)
        {
            return new NDivertBindAddress
            {
                Ipv4 = ipAddressConfiguration.Ipv4.GetAddressBytes(),
                Ipv6 = ipAddressConfiguration.Ipv6?.GetAddressBytes() ?? new byte[Ipv6AddressLength],
            };
        }
    }
}
