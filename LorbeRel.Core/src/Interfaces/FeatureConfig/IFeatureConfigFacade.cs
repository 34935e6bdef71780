namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IFeatureConfigFacade
{
    Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default);

    Task<bool> IsDefaultRegisterFlowEnabled(CancellationToken ct = default);

    Task<bool> IsAppDeprecated(CancellationToken ct = default);

    Task<bool> IsMFAEnabled(CancellationToken ct = default);

    Task<bool> IsExpiredCreditCardMessageEnabled(CancellationToken ct = default);

    Task<bool> UseMsToolkitNotificationToasts(CancellationToken ct = default);
}
