/*
 * Gets the user's consent to every pending Meshnet start demand before Meshnet goes ahead. It asks
 * through a custom modal or a yes/no message box, chosen by a live feature flag. Demanders are
 * asked one at a time in ascending Priority. A refusal ends the round, tells that demander it was
 * declined and returns false. When every demand is accepted or absent, all demanders are told to
 * act at once, and the round repeats until none reports a remaining demand; each prompt and answer
 * is published as analytics.
 */
using BrareVan.Communication.InProcess;
using BrareVan.UI.Localization.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.Notifications;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Models.Demander;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Modals;
using BrareVan.LorbeRel.Meshnet.Contracts.Settings;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;

internal class MeshnetDemandResolver : IMeshnetDemandResolver
{
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IEnumerable<IMeshnetStartDemander> _demanders;
    private readonly IEventFacade _eventFacade;
    private readonly IDialogService _dialogService;
    private readonly ICommandFactory _commandFactory;
    private readonly IOptionsMonitor<MeshnetFeatureConfig> _meshnetFeatureConfig;
    private readonly ILogger<MeshnetDemandResolver> _logger;

    /// <summary>
    /// True only while UserAcceptedAllDemands is running; the finally block clears it even when a
    /// demander or a dialog throws.
    /// </summary>
    public bool UserIsInProcessAcceptingDemands { get; private set; }

    public MeshnetDemandResolver(
        IEnumerable<IMeshnetStartDemander> demanders,
        IMessageBoxesHandler messageBoxesHandler,
        IEventFacade eventFacade,
        IDialogService dialogService,
        ICommandFactory commandFactory,
        IOptionsMonitor<MeshnetFeatureConfig> meshnetFeatureConfig,
        ILogger<MeshnetDemandResolver> logger)
    {
        _messageBoxesHandler = messageBoxesHandler;
        // OrderBy is deferred, so the injected sequence is sorted again by ascending Priority each
        // time it is enumerated, and lower Priority values are asked first.
        _demanders = demanders.OrderBy(l => l.Priority);
        _eventFacade = eventFacade;
        _dialogService = dialogService;
        _commandFactory = commandFactory;
        _meshnetFeatureConfig = meshnetFeatureConfig;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only after a round in which every demander, acted on together, reports
    /// MeshnetDemandType.None, and returns false as soon as the user declines any prompt. Example:
    /// A reports Reconnect and B reports None; the user accepts A and both AgreeWithDemand calls
    /// run; if A now returns None as well, the result is true, otherwise the prompts are shown
    /// again.
    /// </summary>
    public async Task<bool> UserAcceptedAllDemands(string analyticFromReference = "")
    {
        UserIsInProcessAcceptingDemands = true;

        try
        {
            while (await UserAcceptedAllDemandsToBeFixed(analyticFromReference))
            {
                // Every demander's AgreeWithDemand is started before any is awaited, so they run
                // concurrently, including demanders that had no demand.
                var results = await Task.WhenAll(_demanders.Select(async demander => await demander.AgreeWithDemand()).ToArray());

                if (results.All(l => l == MeshnetDemandType.None))
                {
                    return true;
                }
            }

            return false;
        }
        finally
        {
            UserIsInProcessAcceptingDemands = false;
        }
    }

    /// <summary>
    /// Matches only a demander whose runtime type is exactly MeshnetMultiWindowsUsersDemander, so a
    /// subclass would not be found. If that demander's query reports no demand, it counts as
    /// accepted without a prompt and AgreeWithDemand still runs.
    /// </summary>
    public async Task<bool> MultiUserDemandAgreedToFix()
    {
        var demander = _demanders.FirstOrDefault(x => x.GetType() == typeof(MeshnetMultiWindowsUsersDemander));
        if (demander == null)
        {
            _logger.LogInformation("Meshnet multi users demander is not found");
            return false;
        }

        _logger.LogInformation("Meshnet multi users demander triggered");

        if (await UserAcceptedDemandToBeFixed(demander))
        {
            await demander.AgreeWithDemand();
            return true;
        }

        await demander.DisagreeWithDemand();

        return false;
    }

    /// <summary>
    /// Stops at the first declined demander and calls its DisagreeWithDemand; later demanders are
    /// neither queried nor told anything.
    /// </summary>
    private async Task<bool> UserAcceptedAllDemandsToBeFixed(string analyticsFromReference)
    {
        foreach (var demander in _demanders)
        {
            if (!await UserAcceptedDemandToBeFixed(demander, analyticsFromReference))
            {
                await demander.DisagreeWithDemand();

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// A demander reporting None counts as accepted, with no prompt and no analytics. Otherwise the
    /// shown event is published, the dialog is awaited and a click event records the answer.
    /// </summary>
    private async Task<bool> UserAcceptedDemandToBeFixed(IMeshnetStartDemander demander, string analyticsFromReference = "")
    {
        var demand = await demander.QueryDemandApplies();
        if (demand == MeshnetDemandType.None)
        {
            return true;
        }

        SendPopUpShownAnalytic(demand, analyticsFromReference);

        _logger.LogInformation("Meshnet {Demand} demander shown", demand);
        var result = IsMeshnetRedesignEnabled
            ? await ShowDemandModal(demand)
            : await _messageBoxesHandler.ShowYesNoDialog(demand.Translate(KeyType.Title),
                demand.Translate(KeyType.Description),
                demand.Translate(KeyType.ConfirmText),
                demand.Translate(KeyType.CancelText),
                demand.ShouldShowLargeDialog());
        _logger.LogDebug("Meshnet {Demand} demander {Response:l}", demand, result ? "accepted" : "rejected");

        SendPopUpClickAnalytic(demand, result, analyticsFromReference);

        return result;
    }

    /// <summary>
    /// Read through CurrentValue on each use, so a changed option applies to the next prompt
    /// without recreating this service.
    /// </summary>
    private bool IsMeshnetRedesignEnabled => _meshnetFeatureConfig.CurrentValue.IsMeshnetRedesignEnabled;

    private async Task<bool> ShowDemandModal(MeshnetDemandType demand)
    {
        var viewModel =
            new MeshnetDemandModalViewModel(
                demand.Translate(KeyType.Title),
                demand.Translate(KeyType.Description),
                demand.Translate(KeyType.ConfirmText),
                demand.Translate(KeyType.CancelText),
                _commandFactory);

        // Only an explicit Accept result counts as consent; any other dialog result is treated as
        // a refusal.
        return (await _dialogService.ShowCustomConfirmationDialog(viewModel)) == ConfirmationDialogResult.Accept;
    }

    private void SendPopUpShownAnalytic(MeshnetDemandType demand, string analyticsFromReference)
    {
        // Demand types not listed map to an empty name, which stops the event from being published
        // below.
        var (analyticsName, fromRef) = demand switch
        {
            MeshnetDemandType.DisconnectOrStayConnected =>
                ("meshnet_specialty_server_demander", "meshnet_screen"),
            MeshnetDemandType.ReconnectAndChangeProtocolToValsaLia =>
                ("meshnet_screen", "meshnet_auto_protocol_demander"),
            MeshnetDemandType.Reconnect =>
                ("meshnet_VPN_reconnect_demander", analyticsFromReference),
            MeshnetDemandType.ChangeProtocolToValsaLia =>
                ("meshnet_change_protocol_demander", "meshnet_screen"),
            MeshnetDemandType.ConflictingWithOtherFeatures =>
                ("meshnet_web_protection_restart_demander", analyticsFromReference),
            MeshnetDemandType.DisablePostQuantum => ("postquantumon_meshnetdisabled_vpnoff", analyticsFromReference),
            MeshnetDemandType.DisablePostQuantumAndReconnect =>
                ("postquantumon_meshnetdisabled_vpnon", analyticsFromReference),
            MeshnetDemandType.DisableWindowsMultiUsersCheck =>
                ("meshnet_multi_user_another_user_login", string.Empty),
            _ => (string.Empty, string.Empty),
        };

        if (analyticsName.IsNullOrWhiteSpace())
        {
            return;
        }

        // The publish task is not awaited; it is handed to SafeIgnore with the logger, so the
        // prompt flow goes on without waiting for it.
        _eventFacade.Publish(
            new AnalyticsEvent(UIAnalyticItemType.PopUp, analyticsName, fromRef,
                null)).SafeIgnore(_logger);
    }

    private void SendPopUpClickAnalytic(MeshnetDemandType demand, bool agree, string analyticsFromReference)
    {
        // For Reconnect, ConflictingWithOtherFeatures and DisableWindowsMultiUsersCheck, the
        // chosen button goes in the name slot, the demander id goes in the from-reference and
        // there is no attribute. The other types use the demander id as the name and the choice as
        // the attribute. Example: an accepted DisablePostQuantum gives
        // ("postquantumon_meshnetdisabled_vpnoff", the caller's reference, "continue").
        var (analyticsName, fromRef, attr) = demand switch
        {
            MeshnetDemandType.DisconnectOrStayConnected =>
                ("meshnet_specialty_server_demander", "meshnet_specialty_server_demander",
                    agree
                        ? "disconnect_and_continue"
                        : "cancel"),
            MeshnetDemandType.ReconnectAndChangeProtocolToValsaLia =>
                ("meshnet_auto_protocol_demander", "meshnet_auto_protocol_demander",
                    agree ? "reconnect_and_continue" : "cancel"),
            MeshnetDemandType.Reconnect =>
                (agree
                        ? "reconnect_and_continue"
                        : "cancel",
                    "meshnet_VPN_reconnect_demander", (string)null),
            MeshnetDemandType.ChangeProtocolToValsaLia =>
                ("meshnet_change_protocol_demander",
                    "meshnet_change_protocol_demander",
                    agree ? "continue" : "cancel"),
            MeshnetDemandType.ConflictingWithOtherFeatures =>
                (agree
                        ? "continue"
                        : "cancel",
                    "meshnet_web_protection_restart_demander", (string)null),
            MeshnetDemandType.DisablePostQuantum =>
                ("postquantumon_meshnetdisabled_vpnoff",
                    analyticsFromReference, agree ? "continue" : "cancel"),
            MeshnetDemandType.DisablePostQuantumAndReconnect =>
                ("postquantumon_meshnetdisabled_vpnon",
                    analyticsFromReference, agree ? "reconnect" : "cancel"),
            MeshnetDemandType.DisableWindowsMultiUsersCheck =>
                (agree ? "allow_access" : "keep_it_off",
                    "meshnet_multi_user_another_user_login", (string)null),
            _ => (string.Empty, string.Empty, (string)null),
        };

        if (analyticsName.IsNullOrWhiteSpace())
        {
            return;
        }

        _eventFacade.Publish(
            new AnalyticsEvent(UIAnalyticItemType.Button, analyticsName, fromRef, attr)).SafeIgnore(_logger);
    }
}
