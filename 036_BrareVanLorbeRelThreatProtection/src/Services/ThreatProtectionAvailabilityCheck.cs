/*
 * Decides whether threat protection can be shown and used. It combines the feature config, read
 * live through IOptionsMonitor, an app-level deprecation flag from IFeatureConfigFacade, and
 * subscription flags from the user context. IsAvailable needs the feature enabled and not
 * deprecated before it checks the subscription. The && short-circuits, so the user context is
 * fetched only when those config checks pass. Each subscription query fetches the context again
 * instead of caching it.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionAvailabilityCheck : IThreatProtectionAvailabilityCheck
{
    private readonly IUserContextProvider _userContextProvider;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _threatProtectionFeatureConfig;
    private readonly IFeatureConfigFacade _vpnFeatureConfig;
    private readonly ILogger<ThreatProtectionAvailabilityCheck> _logger;

    public ThreatProtectionAvailabilityCheck(
        IUserContextProvider userContextProvider,
        IOptionsMonitor<ThreatProtectionFeatureConfig> threatProtectionFeatureConfig,
        IFeatureConfigFacade vpnFeatureConfig,
        ILogger<ThreatProtectionAvailabilityCheck> logger)
    {
        _userContextProvider = userContextProvider;
        _threatProtectionFeatureConfig = threatProtectionFeatureConfig;
        _vpnFeatureConfig = vpnFeatureConfig;
        _logger = logger;
    }

    /// <summary>
    /// Visibility depends only on the enabled flag, so the menu can show while the feature is
    /// deprecated or has no subscription. The token is not used.
    /// </summary>
    public Task<bool> IsMenuVisible(CancellationToken ct = default)
    {
        return Task.FromResult(_threatProtectionFeatureConfig.CurrentValue.IsThreatProtectionEnabled);
    }

    /// <summary>
    /// If the config checks fail, this returns false without asking for the user context.
    /// </summary>
    public async Task<bool> IsAvailable(CancellationToken ct = default) =>
        !await IsDisabledOrDeprecated(ct).ConfigureAwait(false)
        && await HasValidSubscription().ConfigureAwait(false);

    public async Task<bool> IsSubscriptionExpired()
    {
        _logger.LogDebug("IQuery IsSubscriptionExpired SecurityContext before call");
        var userContext = await _userContextProvider.GetContext().ConfigureAwait(false);
        _logger.LogDebug("IQuery IsSubscriptionExpired SecurityContext after call");
        return userContext.HasExpiredThreatProtectionSubscription;
    }

    public async Task<bool> HasValidSubscription()
    {
        _logger.LogDebug("IQuery HasValidSubscription SecurityContext before call");
        var userContext = await _userContextProvider.GetContext().ConfigureAwait(false);
        _logger.LogDebug("IQuery HasValidSubscription SecurityContext after call");
        return userContext.HasValidThreatProtectionSubscription;
    }

    public async Task<bool> HasValidVpnSubscription()
    {
        var context = await _userContextProvider.GetContext().ConfigureAwait(false);
        return context.HasValidVpnSubscription;
    }

    /// <summary>
    /// The feature counts as deprecated if either source says so. The async facade call is skipped
    /// when the local flag is already set.
    /// </summary>
    public async Task<bool> IsDeprecated(CancellationToken ct = default) =>
        _threatProtectionFeatureConfig.CurrentValue.IsThreatProtectionDeprecated
        || await _vpnFeatureConfig.IsAppDeprecated(ct).ConfigureAwait(false);

    public async Task<bool> IsDisabledOrDeprecated(CancellationToken ct = default) =>
        !_threatProtectionFeatureConfig.CurrentValue.IsThreatProtectionEnabled
        || await IsDeprecated(ct).ConfigureAwait(false);

    /// <summary>
    /// The pipe check runs synchronously, and its result is wrapped in a completed task.
    /// </summary>
    public Task<bool> IsServiceAvailable() => Task.FromResult(PipeServerNames.ThreatProtectionServiceServer.IsAvailable());
}
