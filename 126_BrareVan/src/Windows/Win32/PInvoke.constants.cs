/*
 * Holds the numeric flags, the authentication code and the Guid keys that the declarations in
 * PInvoke.cs take as arguments, and runs nothing beyond static field setup. The uint values are
 * compile-time constants. Each Guid is a static readonly field, created once when PInvoke is first
 * initialized, because C# allows no const of a struct type such as Guid.
 */
#pragma warning disable

namespace Windows.Win32
{
    /// <content>
    /// Defines constants that are either part of the Windows API (#define's) or required dependencies for the external methods declared in PInvoke.cs.
    /// </content>
    internal static partial class PInvoke
    {
        /// <summary>
        /// Value 1u sets only bit 0, so it can be ORed with other flag bits into one uint without
        /// overlap.
        /// </summary>
        internal const uint FWP_CONDITION_FLAG_IS_LOOPBACK = 1u;
        /// <summary>
        /// Typed uint to match the authnService parameter of FwpmEngineOpen0. No enum wraps it, so
        /// any uint compiles there and the compiler cannot catch a wrong value.
        /// </summary>
        internal const uint RPC_C_AUTHN_WINNT = 10u;
        /// <summary>
        /// This and FWPM_SUBLAYER_FLAG_PERSISTENT both equal 1u. Swapping them compiles and gives
        /// the same bits, so only their names tell them apart.
        /// </summary>
        internal const uint FWPM_PROVIDER_FLAG_PERSISTENT = 1u;
        internal const uint FWPM_SUBLAYER_FLAG_PERSISTENT = 1u;
        /// <summary>
        /// The eleven-argument Guid constructor takes one 32-bit group, two 16-bit groups and eight
        /// single bytes, so each value reads in the same order as the usual hyphenated text form of
        /// the Guid.
        /// </summary>
        internal static readonly global::System.Guid FWPM_CONDITION_IP_LOCAL_PORT = new global::System.Guid(0x0C1BA1AF, 0x5765, 0x453F, 0xAF, 0x22, 0xA8, 0xF7, 0x91, 0xAC, 0x77, 0x5B);
        internal static readonly global::System.Guid FWPM_CONDITION_IP_REMOTE_PORT = new global::System.Guid(0xC35A604D, 0xD22B, 0x4E1A, 0x91, 0xB4, 0x68, 0xF6, 0x74, 0xEE, 0x67, 0x4B);
        internal static readonly global::System.Guid FWPM_CONDITION_IP_LOCAL_INTERFACE = new global::System.Guid(0x4CD62A49, 0x59C3, 0x4969, 0xB7, 0xF3, 0xBD, 0xA5, 0xD3, 0x28, 0x90, 0xA4);
        internal static readonly global::System.Guid FWPM_CONDITION_IP_LOCAL_ADDRESS = new global::System.Guid(0xD9EE00DE, 0xC1EF, 0x4617, 0xBF, 0xE3, 0xFF, 0xD8, 0xF5, 0xA0, 0x89, 0x57);
        internal static readonly global::System.Guid FWPM_CONDITION_IP_REMOTE_ADDRESS = new global::System.Guid(0xB235AE9A, 0x1D64, 0x49B8, 0xA4, 0x4C, 0x5F, 0xF3, 0xD9, 0x09, 0x50, 0x45);
        internal static readonly global::System.Guid FWPM_CONDITION_ALE_APP_ID = new global::System.Guid(0xD78E1E87, 0x8644, 0x4EA5, 0x94, 0x37, 0xD8, 0x09, 0xEC, 0xEF, 0xC9, 0x71);
        internal static readonly global::System.Guid FWPM_CONDITION_ALE_ORIGINAL_APP_ID = new global::System.Guid(0x0E6CD086, 0xE1FB, 0x4212, 0x84, 0x2F, 0x8A, 0x9F, 0x99, 0x3F, 0xB3, 0xF6);
        internal static readonly global::System.Guid FWPM_CONDITION_FLAGS = new global::System.Guid(0x632CE23B, 0x5167, 0x435C, 0x86, 0xD7, 0xE9, 0x03, 0x68, 0x4A, 0xA8, 0x0C);
        internal static readonly global::System.Guid FWPM_CONDITION_IP_PROTOCOL = new global::System.Guid(0x3971EF2B, 0x623E, 0x4F9A, 0x8C, 0xB1, 0x6E, 0x79, 0xB8, 0x06, 0xB9, 0xA7);
        /// <summary>
        /// Layer keys come as _V4 and _V6 pairs, and each pair holds two unrelated Guid values.
        /// Code that must cover both address families needs both keys, because neither can be
        /// derived from the other.
        /// </summary>
        internal static readonly global::System.Guid FWPM_LAYER_ALE_AUTH_CONNECT_V4 = new global::System.Guid(0xC38D57D1, 0x05A7, 0x4C33, 0x90, 0x4F, 0x7F, 0xBC, 0xEE, 0xE6, 0x0E, 0x82);
        internal static readonly global::System.Guid FWPM_LAYER_ALE_AUTH_CONNECT_V6 = new global::System.Guid(0x4A72393B, 0x319F, 0x44BC, 0x84, 0xC3, 0xBA, 0x54, 0xDC, 0xB3, 0xB6, 0xB4);
        internal static readonly global::System.Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V4 = new global::System.Guid(0xE1CD9FE7, 0xF4B5, 0x4273, 0x96, 0xC0, 0x59, 0x2E, 0x48, 0x7B, 0x86, 0x50);
        internal static readonly global::System.Guid FWPM_LAYER_ALE_AUTH_RECV_ACCEPT_V6 = new global::System.Guid(0xA3B42C97, 0x9F04, 0x4672, 0xB8, 0x7E, 0xCE, 0xE9, 0xC4, 0x83, 0x25, 0x7F);
        internal static readonly global::System.Guid FWPM_LAYER_ALE_CONNECT_REDIRECT_V4 = new global::System.Guid(0xC6E63C8C, 0xB784, 0x4562, 0xAA, 0x7D, 0x0A, 0x67, 0xCF, 0xCA, 0xF9, 0xA3);
        internal static readonly global::System.Guid FWPM_LAYER_ALE_CONNECT_REDIRECT_V6 = new global::System.Guid(0x587E54A7, 0x8046, 0x42BA, 0xA0, 0xAA, 0xB7, 0x16, 0x25, 0x0F, 0xC7, 0xFD);
        internal static readonly global::System.Guid FWPM_LAYER_DATAGRAM_DATA_V4 = new global::System.Guid(0x3D08BF4E, 0x45F6, 0x4930, 0xA9, 0x22, 0x41, 0x70, 0x98, 0xE2, 0x00, 0x27);
        internal static readonly global::System.Guid FWPM_LAYER_DATAGRAM_DATA_V6 = new global::System.Guid(0xFA45FE2F, 0x3CBA, 0x4427, 0x87, 0xFC, 0x57, 0xB9, 0xA4, 0xB1, 0x0D, 0x00);
        /// <summary>
        /// The transport layers add a _DISCARD key beside each _V4 and _V6 key, which gives four
        /// distinct keys for each direction.
        /// </summary>
        internal static readonly global::System.Guid FWPM_LAYER_INBOUND_TRANSPORT_V4 = new global::System.Guid(0x5926DFC8, 0xE3CF, 0x4426, 0xA2, 0x83, 0xDC, 0x39, 0x3F, 0x5D, 0x0F, 0x9D);
        internal static readonly global::System.Guid FWPM_LAYER_INBOUND_TRANSPORT_V4_DISCARD = new global::System.Guid(0xAC4A9833, 0xF69D, 0x4648, 0xB2, 0x61, 0x6D, 0xC8, 0x48, 0x35, 0xEF, 0x39);
        internal static readonly global::System.Guid FWPM_LAYER_INBOUND_TRANSPORT_V6 = new global::System.Guid(0x634A869F, 0xFC23, 0x4B90, 0xB0, 0xC1, 0xBF, 0x62, 0x0A, 0x36, 0xAE, 0x6F);
        internal static readonly global::System.Guid FWPM_LAYER_INBOUND_TRANSPORT_V6_DISCARD = new global::System.Guid(0x2A6FF955, 0x3B2B, 0x49D2, 0x98, 0x48, 0xAD, 0x9D, 0x72, 0xDC, 0xAA, 0xB7);
        internal static readonly global::System.Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4 = new global::System.Guid(0x09E61AEA, 0xD214, 0x46E2, 0x9B, 0x21, 0xB2, 0x6B, 0x0B, 0x2F, 0x28, 0xC8);
        internal static readonly global::System.Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V4_DISCARD = new global::System.Guid(0xC5F10551, 0xBDB0, 0x43D7, 0xA3, 0x13, 0x50, 0xE2, 0x11, 0xF4, 0xD6, 0x8A);
        internal static readonly global::System.Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6 = new global::System.Guid(0xE1735BDE, 0x013F, 0x4655, 0xB3, 0x51, 0xA4, 0x9E, 0x15, 0x76, 0x2D, 0xF0);
        internal static readonly global::System.Guid FWPM_LAYER_OUTBOUND_TRANSPORT_V6_DISCARD = new global::System.Guid(0xF433DF69, 0xCCBD, 0x482E, 0xB9, 0xB2, 0x57, 0x16, 0x56, 0x58, 0xC3, 0xB3);
    }
}
