using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Options;

namespace LorbeRel.Application.Services.FeatureConfig;

/// <summary> The feature switches of the "LorbeRel" configuration section, read at each call. </summary>
public class FeatureConfigFacade : IFeatureConfigFacade
{
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public FeatureConfigFacade(IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _featureConfig = featureConfig;
    }

    public Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.NewAuthFlowEnabled);

    public Task<bool> IsDefaultRegisterFlowEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.DefaultRegisterFlowEnabled);

    public Task<bool> IsAppDeprecated(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.AppDeprecated);

    public Task<bool> IsMFAEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.MFAEnabled);

    public Task<bool> IsExpiredCreditCardMessageEnabled(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.ExpiredCreditCardMessageEnabled);

    public Task<bool> UseMsToolkitNotificationToasts(CancellationToken ct = default) => Task.FromResult(_featureConfig.CurrentValue.UseMsToolkitNotificationToasts);
}
