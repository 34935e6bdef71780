using System.Linq;
using System.Net;
using System.Net.Sockets;
using BrareVan.Drivers.NDivert.Exceptions;

namespace BrareVan.Liberation.PacketDivert
{
    internal static class NDivertExtensions
    {
        private const int ErrorAlreadyExists = 183;
        private const int FwpErrorAlreadyExists = unchecked((int)0x80320009);

        /// <summary>
        /// IPv4 addresses as the driver takes them: the four bytes in network order read as one
        /// uint. Other families have no uint form and are left out.
        /// </summary>
        public static uint[] ConvertToUintArray(this IPAddress[] ipAddresses) =>
            ipAddresses.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork)
                       .Select(ip => System.BitConverter.ToUInt32(ip.GetAddressBytes(), 0))
                       .ToArray();

        /// <summary>The driver refused to add a filter layer that is already in place.</summary>
        public static bool IsLayerAlreadyRegisteredException(this NDivertException e) =>
            e.HResult is ErrorAlreadyExists or FwpErrorAlreadyExists;
    }
}
