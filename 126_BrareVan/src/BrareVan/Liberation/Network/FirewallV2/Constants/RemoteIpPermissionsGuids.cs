/*
 * Keys for remote IP permissions, covering only outbound connect for IPv4 and IPv6, and only in a
 * NonPersistent set.
 */
using System;

namespace BrareVan.Liberation.Network.FirewallV2.Constants;

public static class RemoteIpPermissionsGuids
{
    public static class NonPersistent
    {
        public static Guid ALE_AUTH_CONNECT_V4 => new("713984CF-1874-4EF4-BB0C-0DEFFDCB9666");
        public static Guid ALE_AUTH_CONNECT_V6 => new("8DB1A72D-D62E-4663-82EE-E4496044A102");
    }
}
