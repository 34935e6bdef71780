/*
 * Enumerates legacy VPN error categories. Numbering starts at 1 and each later member is one
 * higher, for example AuthorizationError is 2. No member has the value 0, so the enum's default
 * value names no category. Inserting a member shifts every value after it.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public enum VpnErrorTypeProxy
    {
        NetshError = 1,
        AuthorizationError,
        TapAdapterInUserError,
        NoTapAdaptersError,
        TapRequiresUpdateError,
        InvalidAdapterType,
        TimeoutError,
        Unknown,
        ValsaliaAdapterNotReady,
        ConnectedWithError,
        TelioCommandLine,
        TelioMethodCall,
        TelioDllLoad,
        TelioMagicDns,
        TelioConnect,
        TelioWmiCall,
        TelioRegistryFallback,
        TelioDnsSetupError,
        TelioIpSetupError,
        TelioDeinitialized,
    }
}
