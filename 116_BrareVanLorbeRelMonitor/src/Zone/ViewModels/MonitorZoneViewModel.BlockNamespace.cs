/*
 * Conducts the zone's item view models, keeping all of them active at once. On initialization it
 * reads the feature flag a single time. Only when the flag is enabled does it have the zone build
 * its items, adding them before the base initialization runs. Otherwise the conductor stays empty,
 * because CurrentValue is consulted only at this point.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Monitor.Models;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels
{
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
            if (_featureConfig.CurrentValue.IsMonitorProductsZoneEnabled)
            {
                _zone.InitializeItems();
                Items.AddRange(_zone.Items);
            }

            return base.OnInitializeAsync(cancellationToken);
        }
    }
}
