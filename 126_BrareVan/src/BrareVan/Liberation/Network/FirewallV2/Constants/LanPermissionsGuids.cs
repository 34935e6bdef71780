/*
 * Fixed GUIDs for LAN permissions, in the same three sets as the other FirewallV2 key classes:
 * NonPersistent, Persistent and BootTime, each with connect and receive-accept entries for IPv4
 * and IPv6.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

public static class LanPermissionsGuids
{
    public static class NonPersistent
    {
        /// <summary>
        /// Because the property is expression-bodied, a new Guid is built from the string on each
        /// access. The value itself never changes, so a key stays the same between an add and a
        /// later delete by that key.
        /// </summary>
        public static Guid ALE_AUTH_CONNECT_V4 => new("933D5443-1E21-473B-8695-16D1299A7C97");
        public static Guid ALE_AUTH_CONNECT_V6 => new("111E354A-D130-44F4-B979-032E284D15BA");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("EE6FABE0-7E86-47B7-AC7C-EE39E91C2CC9");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("E976F444-D958-4878-AA79-50F67592EC5F");
    }

    public static class Persistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("770B1B0D-DBFD-4BD9-879C-E8CB4021EA57");
        public static Guid ALE_AUTH_CONNECT_V6 => new("B8AEA6A7-9367-4982-A511-214F897934E8");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("0FA6E17C-CD00-43CD-B547-978072EADE15");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("1E69991A-2114-4D4B-B675-CE4EC2C30C62");
    }

    public static class BootTime
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("A195D79E-EC55-4474-8E9D-054CA09D5389");
        public static Guid ALE_AUTH_CONNECT_V6 => new("7FE7071B-E2A1-4169-9282-6AEDEB283550");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("B7E67096-0F03-4752-8650-5FF7E16FAA0F");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("9A428D15-91AE-4A60-8E71-6F203865E02B");
    }
}
