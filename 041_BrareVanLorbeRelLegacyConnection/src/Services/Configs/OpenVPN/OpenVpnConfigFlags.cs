/*
 * Bit flags that select OpenVPN config variants. Default is zero, and the values can be combined.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN
{
    [Flags]
    internal enum OpenVpnConfigFlags
    {
        Default = 0,
        Obfuscated = 1,
        DataChannelOffloadCompatible = 2,
    }
}
