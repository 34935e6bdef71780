/*
 * Drives the consent popup: it switches between an information page and a customization page and,
 * on any of three confirm actions, saves a consent status and closes the window passed as the
 * command parameter. ActiveItem holds the child view model being shown, and CustomizeViewVisible
 * tracks the same choice; Customize and GoBack change both together. ConfirmAll saves Full,
 * ConfirmEssentials saves Base, and ConfirmCustomized maps the customization page's
 * AnalyticsEnabled flag to Full or Base. Every action publishes an analytics notification through
 * the mediator. AdaptConsentRegion has to be awaited separately to set IsUsDisclaimer, because the
 * constructor does not query the region.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using BrareVan.TelriRen.Shared.Analytics.DataConsent;
using BrareVan.TelriRen.Shared.Analytics.DataConsent.Enums;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Events;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.DataConsent;

internal class UserConsentPopupViewModel : ObservableObject
{
    private readonly ConsentCustomizationViewModel _consentCustomizationViewModel;
    private readonly ConsentInformationViewModel _consentInformationViewModel;

    private readonly IDisclaimerSelector _disclaimerSelector;
    private readonly IDataConsentSetter _dataConsentSetter;

    private readonly IMediator _mediator;

    private ObservableObject _activeItem;
    private bool _customizeViewVisible;
    private bool _isUsDisclaimer;

    public ObservableObject ActiveItem
    {
        get => _activeItem;
        private set
        {
            if (_activeItem == value)
            {
                return;
            }

            _activeItem = value;
            OnPropertyChanged(nameof(ActiveItem));
        }
    }

    public bool CustomizeViewVisible
    {
        get => _customizeViewVisible;
        private set
        {
            if (_customizeViewVisible == value)
            {
                return;
            }

            _customizeViewVisible = value;
            OnPropertyChanged(nameof(CustomizeViewVisible));
        }
    }

    public bool IsUsDisclaimer
    {
        get => _isUsDisclaimer;
        private set
        {
            if (_isUsDisclaimer == value)
            {
                return;
            }

            _isUsDisclaimer = value;
            OnPropertyChanged(nameof(IsUsDisclaimer));
        }
    }

    public UserConsentPopupViewModel(
        ConsentInformationViewModel consentInformationViewModel,
        ConsentCustomizationViewModel consentCustomizationViewModel,
        IDisclaimerSelector disclaimerSelector,
        IDataConsentSetter dataConsentSetter,
        IMediator mediator)
    {
        _consentInformationViewModel = consentInformationViewModel;
        _consentCustomizationViewModel = consentCustomizationViewModel;
        _disclaimerSelector = disclaimerSelector;
        _dataConsentSetter = dataConsentSetter;
        _mediator = mediator;

        // ConfirmAll is synchronous and does not await its analytics publish, while the other two
        // confirm commands are async so they can await theirs before saving.
        ConfirmAllCommand = new RelayCommand<Window>(ConfirmAll);
        ConfirmEssentialsCommand = new AsyncRelayCommand<Window>(ConfirmEssentials);
        ConfirmCustomizedCommand = new AsyncRelayCommand<Window>(ConfirmCustomized);
        CustomizeCommand = new RelayCommand(Customize);
        BackCommand = new RelayCommand(GoBack);

        // Starts on the information page; the customization page is reached only through
        // CustomizeCommand.
        ActiveItem = _consentInformationViewModel;
    }

    /// <summary>
    /// Until this completes, IsUsDisclaimer keeps its default of false.
    /// </summary>
    public async Task AdaptConsentRegion()
    {
        IsUsDisclaimer = await _disclaimerSelector.ShouldShowUsRegionDialog();
    }

    public IRelayCommand ConfirmAllCommand { get; }
    public IAsyncRelayCommand ConfirmEssentialsCommand { get; }
    public IAsyncRelayCommand ConfirmCustomizedCommand { get; }
    public IRelayCommand BackCommand { get; }
    public IRelayCommand CustomizeCommand { get; }

    private void ConfirmAll(Window window)
    {
        // Saving and closing happen first; the AcceptClicked publish that follows is not awaited.
        SetConsentAndClosePopup(DataConsentStatus.Full, window);
        _mediator.Publish(new AcceptClicked()).SafeIgnore();
    }

    /// <summary>
    /// Unlike ConfirmAll, this awaits the analytics publish before saving; a publish failure is
    /// ignored so the save still happens.
    /// </summary>
    private async Task ConfirmEssentials(Window window)
    {
        try
        {
            await _mediator.Publish(new RejectClicked());
        }
        catch (Exception)
        {
            // Analytics failures must not block saving the consent.
        }
        SetConsentAndClosePopup(DataConsentStatus.Base, window);
    }

    private async Task ConfirmCustomized(Window window)
    {
        try
        {
            await _mediator.Publish(new ConfirmClicked(_consentCustomizationViewModel.AnalyticsEnabled));
        }
        catch (Exception)
        {
            // Analytics failures must not block saving the consent.
        }
        // Example: a toggle left at its default of true gives Full; a toggle switched off gives
        // Base.
        DataConsentStatus status = _consentCustomizationViewModel.AnalyticsEnabled ? DataConsentStatus.Full : DataConsentStatus.Base;
        SetConsentAndClosePopup(status, window);
    }

    private void GoBack()
    {
        // Returns to the information page and resets the toggle to true, so opening Customize
        // again starts from the defaults.
        SetDefaultView();
        _consentCustomizationViewModel.SetDefaultValues();
        _mediator.Publish(new BackButtonClicked()).SafeIgnore();
    }

    private void Customize()
    {
        // CustomizeClicked is published before the page switch and DataConsentCustomizeShown after
        // it.
        _mediator.Publish(new CustomizeClicked()).SafeIgnore();
        ActiveItem = _consentCustomizationViewModel;
        CustomizeViewVisible = true;
        _mediator.Publish(new DataConsentCustomizeShown()).SafeIgnore();
    }

    private void SetDefaultView()
    {
        ActiveItem = _consentInformationViewModel;
        CustomizeViewVisible = false;
    }

    private void SetConsentAndClosePopup(DataConsentStatus status, Window window)
    {
        _dataConsentSetter.Save(status);
        // Close runs only after Save returns; if Save throws, the popup stays open.
        window.Close();
    }
}
