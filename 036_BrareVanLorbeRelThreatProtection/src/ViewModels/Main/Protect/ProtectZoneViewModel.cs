using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using ConductorAllActive = Caliburn.Micro.Conductor<BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.ProtectZoneItemViewModel>.Collection.AllActive;

#nullable enable
namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

/// <summary>
/// Top level class for the protect zone that manages <see cref="ProtectZone"/>.
/// </summary>
/// <remarks>
/// It does not respect lifetime of the underlying zone items since we need to
/// manage it manually for performance reasons.
/// This means that to achieve proper zone item lifetime, the parent VM calls
/// should do so accordingly.
/// </remarks>
public sealed class ProtectZoneViewModel : ConductorAllActive
{
    private readonly ProtectZone _zone;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;

    public ProtectZoneViewModel(ProtectZone zone,
        IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _zone = zone;
        _featureConfig = featureConfig;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // With the feature off, no items are built and the conductor stays empty.
        if (_featureConfig.CurrentValue.ProtectProductsZoneEnabled)
        {
            // Safe to call on every initialization, since ProtectZone builds its items only once.
            _zone.InitializeItems();

            // Once the collection is created we can never recreate it again, otherwise
            // scary caliburn.micro crashes will be the consequence with callback-invoking nullrefs.
            // For this reason we will populate it with stuff in the ViewModel layer.
            Items.AddRange(_zone.Items);
        }

        // Base initialization runs after the items are added, so the AllActive conductor starts
        // with the full list.
        return base.OnInitializeAsync(cancellationToken);
    }
}
