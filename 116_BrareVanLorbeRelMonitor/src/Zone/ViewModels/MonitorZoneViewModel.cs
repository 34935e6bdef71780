/*
 * Conductor that keeps all of the zone's items active together. It fills its item list from the
 * zone only when the products-zone feature flag is on at initialization.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels;

internal class MonitorZoneViewModel : Conductor<MonitorZoneItemViewModel>.Collection.AllActive
{
    private readonly MonitorZone _zone;
    private readonly IOptionsMonitor<MonitorFeatureConfig> _featureConfig;

    public MonitorZoneViewModel(MonitorZone zone, IOptionsMonitor<MonitorFeatureConfig> featureConfig)
    {
        _zone = zone;
        _featureConfig = featureConfig;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The flag is read once here, so changing it later neither adds nor removes items. When it
        // is off, the conductor stays empty.
        if (_featureConfig.CurrentValue.IsMonitorProductsZoneEnabled)
        {
            _zone.InitializeItems();
            Items.AddRange(_zone.Items);
        }

        // Items are added before the base call, so they are already in place when base
        // initialization runs.
        return base.OnInitializeAsync(cancellationToken);
    }
}
