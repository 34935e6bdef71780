/*
 * Shows an optional billing alert banner in settings and handles its two buttons. When the user or
 * the user's status changes, the billing alert service is asked for an alert for a logged-in user.
 * A non-null result sets BillingAlert and turns on the informational marker in the account icon
 * state. IsAvailable follows BillingAlert, so the banner is available exactly while an alert is
 * held. Activation reports the banner as shown, the action button opens the alert's link and
 * reports the click, and closing reports the close, turns the marker off and drops the alert.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.SearchBar;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.UI.BillingInformation;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

public sealed class BillingAlertViewModel : Screen, IAvailabilityState, INotifyPropertyChanged,
    IOnUserChange, IOnUserStatusChange
{
    private readonly ICurrentUser _currentUser;
    private readonly IBridaLiaUiEvents _events;
    private readonly IAccountIconState _accountIconState;
    private readonly IBillingAlertService _billingAlertService;
    private BillingAlertModel? _billingAlert;

    public BillingAlertViewModel(ICurrentUser currentUser, IBridaLiaUiEvents events,
        IAccountIconState accountIconState, IBillingAlertService billingAlertService, ICommandFactory commandFactory)
    {
        _currentUser = currentUser;
        _events = events;
        _accountIconState = accountIconState;
        _billingAlertService = billingAlertService;
        BillingAlertActionCommand =
            commandFactory.Create(nameof(BillingAlertActionCommand), DoBillingAlertAction);
    }

    public IAsyncRelayCommand BillingAlertActionCommand { get; }

    public BillingAlertModel? BillingAlert
    {
        get => _billingAlert;
        // IsAvailable is computed from this field, so both IsAvailable and BillingAlert change
        // notifications are raised. Assigning an equal value raises neither.
        set
        {
            if (_billingAlert == value)
            {
                return;
            }

            _billingAlert = value;

            NotifyOfPropertyChange(nameof(IsAvailable));
            NotifyOfPropertyChange(nameof(BillingAlert));
        }
    }

    public bool IsAvailable => BillingAlert != null;

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Only an alert already loaded at activation is reported as shown. An alert that arrives
        // later while the screen is active is not reported here.
        if (BillingAlert != null)
        {
            _events.ItemShown("settings", BillingAlert.AnalyticsLabel, UIItemType.AlertBanner, string.Empty);
        }

        return base.OnActivateAsync(cancellationToken);
    }

    public async Task OnUserChanged(User? user, CancellationToken token)
    {
        // When no user is logged in nothing is assigned, so an alert loaded earlier stays in
        // BillingAlert.
        if (_currentUser.IsLoggedIn())
        {
            BillingAlert = await _billingAlertService.GetBillingAlert();
            // A null result leaves the account icon marker as it was; the marker is only switched
            // on here.
            if (BillingAlert != null)
            {
                _accountIconState.SetInformationalAlertAvailable(true);
            }
        }
    }

    public void OnClose()
    {
        if (BillingAlert == null)
        {
            return;
        }

        // The marker is switched off and the close is reported with the alert's analytics label
        // before the alert is cleared. Clearing first would leave no alert to read the label from.
        _accountIconState.SetInformationalAlertAvailable(false);
        _events.ItemClicked(BillingAlert.AnalyticsLabel, "close", UIItemType.ButtonNavigation, string.Empty);
        BillingAlert = null;
    }

    public Task OnUserStatusChanged(User? user, CancellationToken token)
    {
        // Status changes reuse the same reload path as user changes.
        return OnUserChanged(user, token);
    }

    private async Task DoBillingAlertAction(CancellationToken cancellationToken)
    {
        if (BillingAlert == null)
        {
            return;
        }

        // The link is opened with the alert's type and the Settings view context. The click is
        // reported only after that call completes.
        await _billingAlertService.OpenLinkWithTrustPass(BillingAlert.ButtonLink, BillingAlert.AlertType,
            BillingAlertViewContext.Settings);
        _events.ItemClicked(BillingAlert.AnalyticsLabel, BillingAlert.ActionAnalyticsLabel,
            UIItemType.ButtonNavigation, string.Empty);
    }
}
