/*
 * Tracks the signed-in user's MFA status, copies it into the app context's user preference and
 * hands out the MFA completion URL. The status is cached in _cachedStatus. User changes either
 * fill the cache through SetContext or clear it through ResetContext, and MfaStatusUpdated
 * notifications force a fresh read. A refresh queries the provider only while the federated login
 * feature reports MFA enabled. It publishes MfaStatusChanged only when the new value differs from
 * the cache.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Mfa;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.UI.Membership;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.MFA;

namespace BrareVan.LorbeRel.Security.UI.MFA;

public sealed class MfaService : IAnalyticsContext, IMfaService, IOnUserChange, IEventHandler<MfaStatusUpdated>
{
    private IFeatureConfigFacade _federatedLoginFeatureConfig;
    private readonly IMfaInformationProvider _provider;
    private readonly IEventFacade _eventFacade;
    private readonly IMfaUrlProvider _mfaUrlProvider;
    private readonly IBridaLiaContext _appContext;
    private MultiFactorAuthenticationStatus _cachedStatus;

    public MfaService(IMfaInformationProvider provider, IEventFacade eventFacade, IFeatureConfigFacade featureConfigFacade, IMfaUrlProvider mfaUrlProvider, IBridaLiaContext appContext)
    {
        _federatedLoginFeatureConfig = featureConfigFacade;
        _provider = provider;
        _eventFacade = eventFacade;
        _mfaUrlProvider = mfaUrlProvider;
        _appContext = appContext;
    }

    public Task Set(IBridaLiaContext context) => Task.CompletedTask;

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        await (user.IsLoggedIn() ? SetContext() : ResetContext());
    }

    public async Task Handle(MfaStatusUpdated notification, CancellationToken cancellationToken)
    {
        // Refresh must run first: once the cache holds a status other than Unknown, SetContext
        // would otherwise reuse the old status.
        await RefreshMfaStatus();
        await SetContext();
    }

    /// <summary>
    /// When the feature check is false, this returns early and leaves the cache untouched. Because
    /// of the short-circuit, the provider is queried only after that check passes.
    /// </summary>
    public async Task RefreshMfaStatus()
    {
        MultiFactorAuthenticationStatus newStatus;
        if (!await _federatedLoginFeatureConfig.IsMFAEnabled() ||
            (newStatus = await _provider.GetMfaAuthenticationStatus()) == _cachedStatus)
        {
            return;
        }

        _cachedStatus = newStatus;
        await _eventFacade.PublishAsync(new MfaStatusChanged(newStatus));
    }

    /// <summary>
    /// Yields null while the status stays Unknown, for example when the feature check is off, and
    /// also when the URL provider returns null.
    /// </summary>
    public async Task<string?> GetMfaUrlOrDefault()
        => await GetMfaStatus() != MultiFactorAuthenticationStatus.Unknown ?
            (await _mfaUrlProvider.GetMfaUrl(MFADeepLinkType.MFAFinished))?.ToString() : default;

    private async Task<MultiFactorAuthenticationStatus> GetMfaStatus()
    {
        if(_cachedStatus == MultiFactorAuthenticationStatus.Unknown)
        {
            await RefreshMfaStatus();
        }

        return _cachedStatus;
    }

    private async Task SetContext()
        => _appContext.UserPreferencesMfaEnabled((await GetMfaStatus()) == MultiFactorAuthenticationStatus.Enabled);

    private Task ResetContext()
    {
        // Clearing the cache makes the next logged-in SetContext query the provider again instead
        // of reusing the previous user's status.
        _cachedStatus = MultiFactorAuthenticationStatus.Unknown;
        _appContext.UnsetUserPreferencesMfaEnabled();
        return Task.CompletedTask;
    }
}
