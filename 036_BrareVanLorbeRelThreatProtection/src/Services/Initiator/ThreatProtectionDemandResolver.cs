/*
 * Lets the user confirm every pending start demand before Threat Protection starts, going through
 * the demanders in ascending Priority. Each demander is queried in turn; a demand that applies
 * shows a yes/no dialog and sends analytics, and the first refusal sets the progress to declined
 * and ends the pass. Only when every demand is accepted are all demanders asked to carry out their
 * demands, and the pass succeeds only if each of them returns no remaining demand. The whole pass
 * runs inside the progress keeper's lock, and UserIsInProcessAcceptingDemands is true for as long
 * as it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using RalsaFen.Localization;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Products.Contracts;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Errors;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.Vpn.Contracts;
using BrareVan.UI.Localization.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

internal class ThreatProtectionDemandResolver : IThreatProtectionDemandResolver
{
    private readonly IThreatProtectionStartDemander[] _demanders;
    private readonly IDialogProvider _dialogProvider;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly ILogger _log;

    private readonly IDemanderProgressKeeper _demanderProgressKeeper;

    public bool UserIsInProcessAcceptingDemands { get; private set; }

    public ThreatProtectionDemandResolver(
        IDialogProvider dialogProvider,
        IEnumerable<IThreatProtectionStartDemander> demanders,
        IThreatProtectionAnalytics analytics,
        ILogger<ThreatProtectionDemandResolver> log,
        IDemanderProgressKeeper demanderProgressKeeper)
    {
        // Sorted once at construction; demanders with equal Priority keep their registration order
        // because OrderBy is stable.
        _demanders = demanders.OrderBy(l => l.Priority).ToArray();
        _dialogProvider = dialogProvider;
        _analytics = analytics;
        _log = log;
        _demanderProgressKeeper = demanderProgressKeeper;
    }

    public async Task<bool> UserAcceptedAllDemands()
    {
        // Waits for any other pass to finish; the finally block always releases the lock.
        await _demanderProgressKeeper.Enter();
        UserIsInProcessAcceptingDemands = true;

        try
        {
            if (!await UserAcceptedAllDemandsToBeFixed())
            {
                return false;
            }

            // All AgreeWithDemand calls start together and are awaited as a group.
            var results = await Task.WhenAll(Array.ConvertAll(_demanders, async l => await l.AgreeWithDemand()));

            // Any result other than None fails the pass, even though every dialog was accepted.
            return results.All(l => l == DemandType.None);
        }
        catch (Exception e)
        {
            // Exceptions from queries, dialogs or agreements are reported and swallowed; control
            // then reaches the final return false.
            _log.LogErrorReport(
                new UnableToStartThreatProtectionException(e.Message, e),
                e.Message);
        }
        finally
        {
            UserIsInProcessAcceptingDemands = false;
            _demanderProgressKeeper.Exit();
        }

        return false;
    }

    private async Task<bool> UserAcceptedAllDemandsToBeFixed()
    {
        foreach (var demander in _demanders)
        {
            // True means the demand was accepted or did not apply; the first false ends the loop,
            // so later demanders are never queried.
            var anyRejects = await UserAcceptedDemandToBeFixed(demander);

            if (!anyRejects)
            {
                return false;
            }
        }

        return true;
    }

    private async Task<bool> UserAcceptedDemandToBeFixed(IThreatProtectionStartDemander demander)
    {
        var demand = demander.QueryDemandApplies();

        if (demand == DemandType.None)
        {
            return true;
        }

        // Analytics are sent only for demands that apply, before the dialog opens.
        _analytics.TabOrScreenShowed(string.Empty, demand.GetAnalyticsValue());

        _log.LogDebug("ThreatProtection {Demand} demander shown", demand);

        if (!await ShowYesNoDialog(demand))
        {
            // A single refusal sets the Firefox progress to Declined.
            _demanderProgressKeeper.DeclineAll();

            _log.LogDebug("ThreatProtection {Demand} demander rejected", demand);

            return false;
        }

        _log.LogDebug("ThreatProtection {Demand} demander accepted", demand);

        _analytics.ButtonClicked(demand.GetAnalyticsValue(), demand.GetAnalyticsValue());
        return true;
    }

    private async Task<bool> ShowYesNoDialog(DemandType demand)
    {
        var props = new DialogProperties
        {
            Title = demand.Translate(TranslationContext.Title),
            Message = demand.Translate(TranslationContext.Message),
            YesButton = new DialogButton(demand.Translate(TranslationContext.Yes), null),
            NoButton = new DialogButton(ThreatProtectionTranslationKeys.CancelText.GetEnumValue(), null),
            IsLarge = false,
        };

        // Any dialog result other than Accept counts as a refusal.
        return await _dialogProvider.ShowMessageBox(props) == ConfirmationDialogResult.Accept;
    }
}
