/*
 * Reports each network-setting error to analytics and to the error log, then throws a
 * ResultException once the error count reaches a threshold. The caller supplies the analytics
 * event type, the threshold and the error code to throw with.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using BrareVan.LorbeRel.Connection.Telio;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using System.Linq;

namespace BrareVan.LorbeRel.Connection.Telio.Handlers;

public class HandleNetworkManagementErrors : IHandleNetworkManagementErrors
{
    private readonly ITelioAnalytics _telioAnalytics;
    private readonly ILogger<HandleNetworkManagementErrors> _logger;

    public HandleNetworkManagementErrors(ITelioAnalytics telioAnalytics, ILogger<HandleNetworkManagementErrors> logger)
    {
        _telioAnalytics = telioAnalytics;
        _logger = logger;
    }

    /// <summary>
    /// Reports each error to analytics and logs it. If the number of errors reaches the fallback amount, then throw ex,
    /// </summary>
    /// <exception cref="ResultException"></exception>
    public void ParseErrorFromSettingNetwork(
        ErrorMessage[] resultFromSetting,
        LiberationVpnAnalyticsEventType notifyOnErrorEventType,
        int fallbackAmount,
        ErrorCode errorToThrow)
    {
        // Returning early on an empty array keeps a zero threshold from throwing, since 0 >= 0
        // would otherwise hold.
        if (resultFromSetting.Length == 0)
        {
            return;
        }

        foreach (var item in resultFromSetting)
        {
            // The analytics task is not awaited, so every error is reported and logged before any
            // throw.
            _telioAnalytics.NotifyAsync(notifyOnErrorEventType, item.ToString()).SafeIgnore(_logger);
            _logger.LogError(item.ToString());
        }

        // Example: with FallbackAmountForDns of 3, two errors are only reported, while three throw
        // with their messages joined by spaces.
        if (resultFromSetting.Length >= fallbackAmount)
        {
            throw new ResultException(string.Join(" ", resultFromSetting.Select(it => it.Message)), errorToThrow);
        }
    }
}
