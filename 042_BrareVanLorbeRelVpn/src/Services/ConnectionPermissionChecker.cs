/*
 * Decides whether the current user may start a VPN connection by running gates in a fixed order:
 * deprecation and login first, then subscription checks unless the connection is meshnet, then
 * onboarding, then dedicated IP and dedicated server checks when the parameters ask for them. The
 * first failing gate logs a warning and returns false, so later gates never run. Several failures
 * also bring the shell forward, closing the tray first, when raising is requested, and then
 * request a purchase, assignment or subscription dialog. The public query methods read the current
 * user and the deprecation service directly, and the private gates reuse them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Interfaces.DedicatedServer;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Messages.Tray;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class ConnectionPermissionChecker : IConnectionPermissionChecker
{
    private readonly ICurrentUser _currentUser;
    private readonly IAppDeprecationService _appDeprecationService;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;
    private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
    private readonly IUserOnboardingStateProvider _onboardingStateProvider;
    private readonly ICommonDialogProvider _commonDialogProvider;
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;

    public ConnectionPermissionChecker(
        ICurrentUser currentUser,
        IAppDeprecationService appDeprecationService,
        IEventFacade eventFacade,
        ILogger<ConnectionPermissionChecker> log,
        IUserDedicatedIpProvider userDedicatedIpProvider,
        IUserOnboardingStateProvider onboardingStateProvider,
        ICommonDialogProvider commonDialogProvider,
        IUserDedicatedServerFacade userDedicatedServerFacade)
    {
        _currentUser = currentUser;
        _appDeprecationService = appDeprecationService;
        _eventFacade = eventFacade;
        _log = log;
        _userDedicatedIpProvider = userDedicatedIpProvider;
        _onboardingStateProvider = onboardingStateProvider;
        _commonDialogProvider = commonDialogProvider;
        _userDedicatedServerFacade = userDedicatedServerFacade;
    }

    public bool IsUserLoggedIn()
    {
        return _currentUser.IsLoggedIn();
    }

    /// <summary>
    /// Allowed only when the VPN subscription is active and the app is not deprecated; because of
    /// the short-circuit &amp;&amp;, the deprecation check is awaited only when the subscription is
    /// active.
    /// </summary>
    public async Task<bool> IsUserAllowedToConnect()
    {
        return _currentUser.IsVpnSubscriptionActive() && !await _appDeprecationService.DeprecationCheck();
    }

    public string GetUsersEmail()
    {
        return _currentUser.User.Email;
    }

    public bool IsNeverSubscribedUser()
    {
        return _currentUser.IsNotYetActivatedVpnSubscription();
    }

    /// <summary>
    /// True for a user who has threat protection but fails IsUserAllowedToConnect, so a deprecated
    /// app also makes such a user count here.
    /// </summary>
    public async Task<bool> IsTpStandaloneOnlyUser()
    {
        return _currentUser.ServiceIsAvailable(ServiceType.ThreatProtection) && !await IsUserAllowedToConnect();
    }

    public async Task<bool> UserMeetsAllCriteriaToConnect(ConnectionPermissionCheckerParameters parameters)
    {
        if (!await UserPassesMandatoryChecks(parameters.ShouldRaiseApp))
        {
            return false;
        }

        // Meshnet connections skip the subscription gates but still need the login, deprecation
        // and onboarding checks.
        if (!parameters.IsMeshnetConnection &&
            !await UserMeetsAllCriteriaToConnectWithoutMeshnet(parameters.ShouldRaiseApp))
        {
            return false;
        }

        if (!await UserIsOnboarded(parameters.ShouldRaiseApp))
        {
            return false;
        }

        if (parameters.IsDedicatedIpConnection &&
            !await UserPassesDedicatedIpChecks(parameters.TargetDedicatedIpServerId))
        {
            return false;
        }

        // The dedicated server gate is synchronous and only logs; unlike the other gates, it shows
        // no shell and no dialog.
        if (parameters.IsDedicatedServerConnection && !UserPassesDedicatedServerChecks())
        {
            return false;
        }

        return true;
    }

    private bool UserPassesDedicatedServerChecks()
    {
        if (!_userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable())
        {
            _log.LogWarning("User does not have a dedicated server subscription, not allowing to connect");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Runs three checks in order: subscription, any assigned IPs, then the specific target. Only
    /// the missing-assignment case raises the app, and it does so regardless of ShouldRaiseApp
    /// before requesting the assignment dialog.
    /// </summary>
    private async Task<bool> UserPassesDedicatedIpChecks(int? targetDedicatedServer)
    {
        if (!_userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription)
        {
            _log.LogWarning("User does not have a dedicated ip subscription, not allowing to connect");
            return false;
        }

        if (!_userDedicatedIpProvider.UserHasDedicatedIps)
        {
            _log.LogWarning("User does not have any dedicated IP servers assigned, not allowing to connect");
            await ShowShellView(raiseApp: true);
            _eventFacade.PublishAndForget(new ModalDialogShowRequested(DialogService.DedicatedIpAssign));
            return false;
        }

        // A null target fails even when IPs are assigned. For example, a target of 5 with assigned
        // ids 3 and 7 fails, while a target of 7 passes.
        if (targetDedicatedServer == null ||
            _userDedicatedIpProvider.UserDedicatedIpServers.Any(x => x.Id == targetDedicatedServer) == false)
        {
            _log.LogWarning("User does not have the specific Dedicated IP server, not allowing to connect");
            return false;
        }

        return true;
    }

    private async Task<bool> UserIsOnboarded(bool raiseApp)
    {
        // When the user is not onboarded, the shell is raised only if raiseApp is set, and no
        // dialog is requested.
        if (_onboardingStateProvider.IsCurrentUserOnboarded())
        {
            return true;
        }

        _log.LogWarning("User is not onboarded, not allowing to connect");
        await ShowShellView(raiseApp);
        return false;
    }

    private async Task<bool> UserPassesMandatoryChecks(bool raiseApp)
    {
        // A deprecated app fails without raising the shell, unlike the login failure below.
        if (await _appDeprecationService.DeprecationCheck())
        {
            _log.LogWarning("App is deprecated, not allowing to connect");
            return false;
        }

        if (!IsUserLoggedIn())
        {
            _log.LogWarning("User is not logged in, not allowing to connect");
            await ShowShellView(raiseApp);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The threat protection case is checked first, so such a user gets the purchase dialog with
    /// its reference string. The never-subscribed case comes before the general one, so a user
    /// whose subscription was never activated gets that dialog instead of the not-subscribed one.
    /// Dialog tasks are passed to SafeIgnore with the logger and are not awaited, so false returns
    /// without waiting for the dialog.
    /// </summary>
    private async Task<bool> UserMeetsAllCriteriaToConnectWithoutMeshnet(bool raiseApp = false)
    {
        if (await IsTpStandaloneOnlyUser())
        {
            _log.LogWarning("User only with TP standalone, not allowing to connect");
            await ShowShellView(raiseApp);
            _eventFacade.PublishAndForget(new ModalDialogShowRequested(DialogService.Purchase, "tp_sub_dialog"));
            return false;
        }

        if (IsNeverSubscribedUser())
        {
            _log.LogWarning("Never subscribed user, not allowing to connect");
            await ShowShellView(raiseApp);
            _commonDialogProvider.ShowNeverSubscribed(fromReference: "vpn_sub_dialog").SafeIgnore(_log);
            return false;
        }

        if (!await IsUserAllowedToConnect())
        {
            _log.LogWarning("User is not subscribed, not allowing to connect");
            await ShowShellView(raiseApp);
            _commonDialogProvider.ShowNotSubscribed(fromReference: "vpn_sub_dialog", GetUsersEmail()).SafeIgnore(_log);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Does nothing when raiseApp is false. Otherwise it publishes CloseTray and then ShowShell,
    /// awaiting each so the tray closes before the shell is shown.
    /// </summary>
    private async Task ShowShellView(bool raiseApp)
    {
        if (raiseApp)
        {
            await _eventFacade.PublishAsync(new CloseTray()).ConfigureAwait(false);
            await _eventFacade.PublishAsync(new ShowShell()).ConfigureAwait(false);
        }
    }
}
