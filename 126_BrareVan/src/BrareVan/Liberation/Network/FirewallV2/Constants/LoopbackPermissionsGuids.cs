/*
 * Keys for loopback permissions, laid out like the other FirewallV2 key classes, with
 * NonPersistent, Persistent and BootTime sets covering outbound connect and inbound receive-accept
 * for IPv4 and IPv6.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

public static class LoopbackPermissionsGuids
{
    public static class NonPersistent
    {
        /// <summary>
        /// These are properties rather than const fields because a Guid cannot be a C# constant;
        /// each read builds the same value from its string.
        /// </summary>
        public static Guid ALE_AUTH_CONNECT_V4 => new("F24BA865-2877-415D-A599-62F54A8F3EC2");
        public static Guid ALE_AUTH_CONNECT_V6 => new("435151C3-5E2D-4A47-917B-ACB62E9B4A3C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("95496B53-08A2-42F9-9F6C-36D02DAB5BE4");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("583EC229-327B-499F-83CF-9DA3E895B538");
    }

    public static class Persistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("1FCF07E0-D296-4048-B4B6-D1D9432D6EDB");
        public static Guid ALE_AUTH_CONNECT_V6 => new("A102EB31-027A-448F-A6C8-8068F401F71F");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("7D1E4D9A-E0DF-404D-B1BE-24846A0F3329");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("5396D967-B89F-44FA-9F8C-F38A2AF5172C");
    }

    /// <summary>
    /// BootTime keys sit beside the Persistent ones because WFP boot-time filters apply only until
    /// the Base Filtering Engine starts, which is why ProcessPermissions adds both.
    /// </summary>
    public static class BootTime
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("1B87DF47-8AB0-4C21-916A-7B218BB8B071");
        public static Guid ALE_AUTH_CONNECT_V6 => new("83611DDB-2DFE-4ED5-91D5-358E571CDE2B");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("5B821E01-C2CC-405E-B293-46EA6F1C9336");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("203EC1D6-7D88-44C8-818E-88A8D3FA7B13");
    }
}
