/*
 * Shows the account's multi-factor authentication status and lets the user open the page where it
 * is changed. The status is held in MfaStatus, and this class updates it only from
 * MfaStatusChanged notifications arriving through Handle. Activation asks the MFA service to
 * refresh before the base activation runs. The toggle command logs and reports the click, then
 * asks the service for the MFA URL and opens it in the browser if one is returned.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.UI.MFA;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

public class MfaViewModel : Screen, IEventHandler<MfaStatusChanged>
{
    private const string MfaToggledUserJourneyEventName = "MFAToggleClicked";

    private readonly IBrowser _browser;
    private readonly IMfaService _mfaService;
    private readonly IBridaLiaUiEvents _events;
    private readonly ILogger<MfaViewModel> _logger;

    private MultiFactorAuthenticationStatus _mfaStatus;

    public MfaViewModel(IBrowser browser, IMfaService mfaService, IBridaLiaUiEvents events,
        ICommandFactory commandFactory, ILogger<MfaViewModel> logger)
    {
        _browser = browser;
        _mfaService = mfaService;
        _events = events;
        _logger = logger;

        ToggleMfaCommand = commandFactory.Create(nameof(ToggleMfaCommand), OnMfaToggle);
    }

    public IAsyncRelayCommand ToggleMfaCommand { get; }

    public MultiFactorAuthenticationStatus MfaStatus
    {
        get => _mfaStatus;
        set
        {
            if (_mfaStatus == value)
            {
                return;
            }

            _mfaStatus = value;

            NotifyOfPropertyChange(nameof(MfaStatus));
        }
    }

    public Task Handle(MfaStatusChanged notification, CancellationToken cancellationToken)
    {
        // The assignment runs through the MfaStatus setter, so bindings are notified only when the
        // status differs. The returned task just carries the assigned value.
        return Task.FromResult(MfaStatus = notification.MfaStatus);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The refresh is awaited before base activation, so an exception from the refresh keeps
        // the base activation from running.
        await _mfaService.RefreshMfaStatus();
        await base.OnActivateAsync(cancellationToken);
    }

    private async Task OnMfaToggle(CancellationToken cancellationToken = default)
    {
        // The click is logged and reported before the URL lookup, so it is recorded even when no
        // URL comes back.
        _logger.LogUserJourneyEvent(MfaToggledUserJourneyEventName);
        _events.ItemClicked("account", "multi_factor_authentication",
            UIItemType.ButtonSetting, string.Empty);

        var mfaUrl = await _mfaService.GetMfaUrlOrDefault();
        if (mfaUrl != null)
        {
            await _browser.Open(mfaUrl);
        }
    }
}
