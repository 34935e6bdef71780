/*
 * Builds UiConnectParameters from the preferred-location settings. If the optional arguments are
 * left out, no analytics data is passed, fromPause is false and the connection type is not
 * overridden.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IUiConnectionParametersBuilder
{
    Task<UiConnectParameters> BuildFromPreferredLocationSettings(
        ConnectAnalyticsData? analyticsData = null,
        bool fromPause = false,
        ConnectionType? overwriteConnectionType = null);
}
