/*
 * Enumerations for server technology kinds and online status; each named member carries an
 * EnumMember value giving its lowercase string form.
 */
using System.Runtime.Serialization;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public enum ServerTechnologyType
    {
        /// <summary>
        /// Unknown is the first member, so it has value 0 and is what an unset field of this type
        /// holds.
        /// </summary>
        Unknown,
        [EnumMember(Value = "openvpn_udp")]
        OpenvpnUdp,
        [EnumMember(Value = "openvpn_tcp")]
        OpenvpnTcp,
        [EnumMember(Value = "openvpn_xor_udp")]
        OpenvpnXorUdp,
        [EnumMember(Value = "openvpn_xor_tcp")]
        OpenvpnXorTcp,
        [EnumMember(Value = "wireguard_udp")]
        ValsaLiaUdp,
        [EnumMember(Value = "calrorio")]
        CalroRioTcp,
        [EnumMember(Value = "calrorio_udp")]
        CalroRioUdp,
    }

    public enum Status
    {
        /// <summary>
        /// Unknown is likewise 0 here and carries no string value.
        /// </summary>
        Unknown,
        [EnumMember(Value = "online")]
        Online,
        [EnumMember(Value = "offline")]
        Offline,
    }
}
