/*
 * Filter keys that ProcessPermissions passes to its four helpers and later deletes. There are
 * twelve values in three sets, each set holding one key per WFP layer: ALE_AUTH_CONNECT for
 * outbound and ALE_AUTH_RECV_ACCEPT for inbound, in IPv4 and IPv6 form.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

public static class ProcessBasedPermissionsGuids
{
    /// <summary>
    /// Used with no filter flags by EnableTransientProcessPermissions.
    /// </summary>
    public static class NonPersistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("B75D0EF2-F4FD-4641-86D5-0A299AEB1174");
        public static Guid ALE_AUTH_CONNECT_V6 => new("49C85EA6-293B-4C41-89C4-CD030CEE1107");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("7F53149B-F672-46B3-B0B1-145805460778");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("5FCBAE63-D949-4149-9E74-9A75D5A349D9");
    }

    /// <summary>
    /// Used with FWPM_FILTER_FLAG_PERSISTENT by EnablePersistentProcessPermissions.
    /// </summary>
    public static class Persistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("97432579-E3F5-4483-83E3-9636CFA5D1F1");
        public static Guid ALE_AUTH_CONNECT_V6 => new("9CBD0E22-9ACF-4CA2-9C3A-06E4F63EC5AB");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("403E5ECE-7F42-4D3F-A020-0A3C148075F9");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("0D3DF000-38D6-4F0B-B231-F44C32468B28");
    }

    /// <summary>
    /// Used with FWPM_FILTER_FLAG_BOOTTIME; RemoveProcessPermissions deletes these along with the
    /// other eight.
    /// </summary>
    public static class BootTime
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("A3795403-826A-4D55-8DAB-A39C056289FB");
        public static Guid ALE_AUTH_CONNECT_V6 => new("9074CD20-12BC-44CF-ACAB-171CE700CF3A");
        public static Guid ALE_AUTH_RECV_ACCEPT_V4 => new("CF2EF6FD-3D43-4DB5-A479-659ED9F2E85C");
        public static Guid ALE_AUTH_RECV_ACCEPT_V6 => new("62C85E47-EF94-48ED-BEB6-594A1DB75D74");
    }
}
