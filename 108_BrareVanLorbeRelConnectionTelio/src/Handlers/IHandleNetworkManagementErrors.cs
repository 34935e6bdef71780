/*
 * Contract for reporting network-setting errors and throwing the given error code once their count
 * reaches the fallback amount.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LorbeRel.Connection.Telio.Handlers;

public interface IHandleNetworkManagementErrors
{
    void ParseErrorFromSettingNetwork(ErrorMessage[] resultFromSetting, LiberationVpnAnalyticsEventType notifyOnErrorEventType, int fallbackAmount, ErrorCode errorToThrow);
}
