/*
 * Interop types for the driver: a fixed 16-byte group handle list and the rule ids a group can
 * carry.
 */
using System;
using System.Runtime.InteropServices;

namespace BrareVan.Liberation.PacketDivert.Wrapper
{
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct NDivertGroupHandleList
    {
        /// <summary>
        /// The pointer sits at offset 0 and the length at 8, so the layout assumes 8-byte pointers.
        /// </summary>
        [FieldOffset(0)] public IntPtr HandleList;

        [FieldOffset(8)] public ulong Length;
    }

    public enum NDivertGroupRuleId
    {
        /// <summary>
        /// Values run from 0 to 6 in declaration order.
        /// </summary>
        PassPackets = 0,
        DropPackets,
        ModifyBindAddress,
        ModifyBindAddressIpv4Only,
        ModifyBindAddressIpv6Only,
        ModifyBindDns,
        WhitelistBindAddress
    }
}
