using Windows.Win32;

namespace BrareVan.Liberation.Network.Native;

/// <summary>
/// Describes a single WFP filter condition.
/// </summary>
/// <param name="FieldKey">
/// The WFP condition field GUID (e.g. FWPM_CONDITION_IP_REMOTE_ADDRESS).
/// Use <see cref="WfpConditionKeys"/> for the well-known keys.
/// </param>
/// <param name="MatchType">The comparison operator.</param>
/// <param name="DataType">Logical value type carried by this condition.</param>
/// <param name="NumericValue">Numeric value carried by this condition.</param>
/// <param name="Bytes">Byte payload carried by this condition.</param>
/// <param name="Address">IPv4 address carried by this condition.</param>
/// <param name="Mask">IPv4 mask carried by this condition.</param>
/// <param name="PrefixLength">IPv4 routing prefix length carried by this condition.</param>
internal readonly record struct WfpFilterCondition(
    System.Guid FieldKey,
    WfpConditionMatchType MatchType,
    WfpConditionDataType DataType,
    ulong NumericValue = 0,
    byte[]? Bytes = null,
    uint Address = 0,
    uint Mask = 0,
    byte PrefixLength = 0);

/// <summary>
/// Well-known WFP condition field keys defined in the Windows SDK.
/// Each value is one of the FWPM_CONDITION_* exports from fwpmu.lib.
/// </summary>
internal static class WfpConditionKeys
{
    /// <summary>
    /// Properties rather than fields, so each read fetches the GUID from the generated PInvoke
    /// constant.
    /// </summary>
    internal static System.Guid IpProtocol => PInvoke.FWPM_CONDITION_IP_PROTOCOL;
    internal static System.Guid IpLocalPort => PInvoke.FWPM_CONDITION_IP_LOCAL_PORT;
    internal static System.Guid IpRemotePort => PInvoke.FWPM_CONDITION_IP_REMOTE_PORT;
    internal static System.Guid IpLocalInterface => PInvoke.FWPM_CONDITION_IP_LOCAL_INTERFACE;
    internal static System.Guid IpLocalAddress => PInvoke.FWPM_CONDITION_IP_LOCAL_ADDRESS;
    internal static System.Guid IpRemoteAddress => PInvoke.FWPM_CONDITION_IP_REMOTE_ADDRESS;
    internal static System.Guid AleAppId => PInvoke.FWPM_CONDITION_ALE_APP_ID;
    internal static System.Guid AleOriginalAppId => PInvoke.FWPM_CONDITION_ALE_ORIGINAL_APP_ID;
    internal static System.Guid Flags => PInvoke.FWPM_CONDITION_FLAGS;
}
