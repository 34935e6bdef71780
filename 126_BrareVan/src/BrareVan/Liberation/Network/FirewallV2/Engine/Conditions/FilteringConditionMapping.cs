/*
 * Builds single WFP filter conditions, one per method, each pairing a condition key, a match type
 * and a data type with its value; FilteringConditions and FilterAdder combine these into the
 * condition arrays of filters. Scalar values such as protocol, port, adapter LUID and loopback
 * flags go through the ulong value slot of WfpFilterCondition, with a null blob and zero blob
 * size. IPv4 subnets pass address and mask, IPv6 subnets pass address bytes and a prefix length,
 * and app IDs pass a byte blob. The methods keep no state and can be called in any order.
 */
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Conditions;

internal static class FilteringConditionMapping
{
    /// <summary>
    /// Matches packets whose IP protocol number equals the given byte. The byte widens to ulong
    /// unchanged, so 5 is stored as 5UL, and the UInt8 data type tells WFP to read it as one byte.
    /// </summary>
    internal static WfpFilterCondition CreateConditionProtocol(byte protocol)
    {
        var conditionKey = WfpConditionKeys.IpProtocol;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.UInt8;
        ulong uintValue = protocol;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }

    /// <summary>
    /// Uses the same key choice as CreateConditionPort but with NotEqual, so (true, 8080) matches
    /// every packet whose remote port is anything other than 8080.
    /// </summary>
    internal static WfpFilterCondition CreateConditionPortNotEqual(bool remote, ushort port)
    {
        var conditionKey = remote ? WfpConditionKeys.IpRemotePort : WfpConditionKeys.IpLocalPort;
        const WfpConditionMatchType matchType = WfpConditionMatchType.NotEqual;
        const WfpConditionDataType dataType = WfpConditionDataType.UInt16;
        ulong uintValue = port;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }

    /// <summary>
    /// remote picks the remote-port key and false picks the local-port key; for example, (true,
    /// 443) yields remote port Equal 443, typed UInt16.
    /// </summary>
    internal static WfpFilterCondition CreateConditionPort(bool remote, ushort port)
    {
        var conditionKey = remote ? WfpConditionKeys.IpRemotePort : WfpConditionKeys.IpLocalPort;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.UInt16;
        ulong uintValue = port;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }

    /// <summary>
    /// Matches traffic whose local interface has a 64-bit LUID equal to adapterLuid;
    /// CreateConditionsAdapterLuid makes one of these per adapter.
    /// </summary>
    internal static WfpFilterCondition CreateConditionAdapterLuid(ulong adapterLuid)
    {
        var conditionKey = WfpConditionKeys.IpLocalInterface;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.UInt64;
        ulong uintValue = adapterLuid;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }

    /// <summary>
    /// Uses the eight-argument constructor, which carries address and mask in their own slots and
    /// leaves the value slot and prefix at zero; the V4AddressMask type tells WFP to compare using
    /// the mask.
    /// </summary>
    internal static WfpFilterCondition CreateConditionSubnetV4(bool remote, uint address, uint mask)
    {
        var conditionKey = remote ? WfpConditionKeys.IpRemoteAddress : WfpConditionKeys.IpLocalAddress;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.V4AddressMask;
        const ulong uintValue = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, address, mask, 0);
    }

    /// <summary>
    /// The address bytes go in the blob slot and prefix is the prefix length; the v4 address and
    /// mask slots stay zero.
    /// </summary>
    internal static WfpFilterCondition CreateConditionSubnetV6(bool remote, byte[] address, byte prefix)
    {
        var conditionKey = remote ? WfpConditionKeys.IpRemoteAddress : WfpConditionKeys.IpLocalAddress;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.V6AddressMask;

        return new WfpFilterCondition(conditionKey,
                                      matchType,
                                      dataType,
                                      0,
                                      address,
                                      0,
                                      0,
                                      prefix);
    }

    /// <summary>
    /// original chooses the original-app-ID key instead of the app-ID key. The blob holds the app
    /// ID bytes the caller obtained, for example from WfpFilters.GetAppId.
    /// </summary>
    internal static WfpFilterCondition CreateConditionAppId(byte[] appId, bool original)
    {
        var conditionKey = original ? WfpConditionKeys.AleOriginalAppId : WfpConditionKeys.AleAppId;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.ByteBlob;
        const ulong uintValue = 0;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, appId, blobSize);
    }

    /// <summary>
    /// The Empty data type carries no value, so this matches when the original app ID field holds
    /// nothing. CreateConditionsExecutable emits it next to the per-executable original-app-ID
    /// conditions.
    /// </summary>
    internal static WfpFilterCondition CreateOriginalAppIdEmptyCondition()
    {
        var conditionKey = WfpConditionKeys.AleOriginalAppId;
        const WfpConditionMatchType matchType = WfpConditionMatchType.Equal;
        const WfpConditionDataType dataType = WfpConditionDataType.Empty;
        const ulong uintValue = 0;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }

    /// <summary>
    /// Serves as the only condition of the filter built by FilterAdder.AddLoopbackPermitFilter.
    /// </summary>
    internal static WfpFilterCondition CreateLoopbackCondition()
    {
        var conditionKey = WfpConditionKeys.Flags;
        const WfpConditionMatchType matchType = WfpConditionMatchType.FlagsAllSet;
        const WfpConditionDataType dataType = WfpConditionDataType.UInt32;
        // The condition matches when the loopback bit is set in the flags field, whatever other
        // bits are set.
        ulong uintValue = (ulong)Windows.Win32.PInvoke.FWP_CONDITION_FLAG_IS_LOOPBACK;
        const uint blobSize = 0;

        return new WfpFilterCondition(conditionKey, matchType, dataType, uintValue, null!, blobSize);
    }
}
