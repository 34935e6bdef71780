using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Services.Servers;

/// <summary>
/// Connect parameters for a picked country or city (the map's pins), and for the location saved in
/// the connection settings (query and type written by each connect), with its server when it names one.
/// </summary>
public class UiConnectionParametersBuilder(IConnectionConfigFacade connectionConfig, IServerPicker serverPicker)
    : IUiConnectionParametersBuilder, IUiConnectionParametersBuilder<IVpnTarget>
{
    public Task<UiConnectParameters> Build(IVpnTarget target, ConnectionSource source, bool isAutoConnect) =>
        Task.FromResult(new UiConnectParameters
        {
            Query = new VpnServerQuery(ServerGroup: ServerGroup.Standard, CountryId: target.CountryId, CityId: (target as City)?.CityId),
            ConnectionType = target is City ? ConnectionType.City : ConnectionType.Country,
            AnalyticsData = new ConnectAnalyticsData
            {
                Origin = isAutoConnect ? ConnectOrigin.AutoConnect : ConnectOrigin.RecentConnectsViaMap,
                AnalyticsSource = source.ToString()
            }
        });

    public async Task<UiConnectParameters> BuildFromPreferredLocationSettings(ConnectAnalyticsData? analyticsData = null,
        bool fromPause = false, ConnectionType? overwriteConnectionType = null)
    {
        var query = await connectionConfig.GetConnectionQueryOrDefault();
        return new UiConnectParameters
        {
            Query = query,
            ConnectionType = overwriteConnectionType ?? await connectionConfig.GetConnectionType(),
            DirectServerToConnect = query.SpecificServerID is { } serverId ? await serverPicker.GetServerById(serverId) : null,
            AnalyticsData = analyticsData,
            FromPause = fromPause
        };
    }
}
