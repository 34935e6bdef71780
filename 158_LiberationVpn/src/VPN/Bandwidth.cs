/*
 * Immutable traffic reading converted from bytes to kilobytes by dividing by 1024, so 2048 bytes
 * in gives KilobytesIn 2.0.
 */
using System.Runtime.InteropServices;

namespace Liberation.Vpn.VPN
{
    [StructLayout(LayoutKind.Auto)]
    public struct Bandwidth
    {
        public Bandwidth(double bytesIn, double bytesOut)
        {
            KilobytesIn = bytesIn / 1024;
            KilobytesOut = bytesOut / 1024;
        }

        public double KilobytesIn { get; }
        public double KilobytesOut { get; }
    }
}
