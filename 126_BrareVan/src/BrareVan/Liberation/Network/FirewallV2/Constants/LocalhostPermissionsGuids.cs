/*
 * Keys for localhost permissions in NonPersistent, Persistent and BootTime sets, one per ALE layer
 * and IP version. The class is internal, unlike the base-block, LAN and loopback key classes, so
 * only this assembly can read these keys.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

internal static class LocalhostPermissionsGuids
{
    public static class NonPersistent
    {
        /// <summary>
        /// Each read parses the literal again; since the strings are fixed, every read gives an
        /// equal Guid value.
        /// </summary>
        public static Guid ALE_AUTH_CONNECT_V4 => new("9ED0CF3B-8EE3-4BDE-BDC3-18E92D9449AC");
        public static Guid ALE_AUTH_CONNECT_V6 => new("E069FE7C-0B3E-4291-A3EB-AC2BCCD5FC23");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("C3996853-E90F-48D2-BEA4-2FBC5DF7843C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("0678BE9B-B2F9-426C-8211-F5098EDCACB9");
    }

    public static class Persistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("7E05594C-34CB-48CE-9004-823D2D2AD963");
        public static Guid ALE_AUTH_CONNECT_V6 => new("247327FE-B414-404A-90DB-33938DFA9288");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("33365AE5-2069-455C-9BD5-79D08EA4667F");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("A94B2DBB-865A-4784-BE9D-8A96E47B9C2A");
    }

    public static class BootTime
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("CCC077EB-D0FB-465F-BB6D-56827CFFCAAB");
        public static Guid ALE_AUTH_CONNECT_V6 => new("3DF04E32-2B08-4104-BA51-15F6E5E19178");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("9A0EAA17-4CAE-45DE-90CA-2CFFAD438C37");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("FFA798DA-7E37-44FA-A88B-3557EC231C19");
    }
}
