using System.Threading.Tasks;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Messages;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Messages;
using CommunityToolkit.Mvvm.ComponentModel;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection;

/// <summary>
/// Second wizard step: the app is always installed; each browser extension is offered only where a
/// supported browser is found. Leaving the step (Install) publishes the choice.
/// </summary>
internal partial class ProductSelectionViewModel : ObservableObject, IWizardStep
{
    private readonly IMediator _mediator;
    private readonly IExtensionBrowserAvailabilityState _availabilityState;
    private readonly IBridaLiaInstallationChecker _installationChecker;

    [ObservableProperty]
    private bool _isLorbeRelExtensionAvailable;

    [ObservableProperty]
    private bool _isRalreRaExtensionAvailable;

    [ObservableProperty]
    private bool _isLorbeRelExtensionSelected;

    [ObservableProperty]
    private bool _isRalreRaExtensionSelected;

    public ProductSelectionViewModel(IMediator mediator, IExtensionBrowserAvailabilityState availabilityState, IBridaLiaInstallationChecker installationChecker)
    {
        _mediator = mediator;
        _availabilityState = availabilityState;
        _installationChecker = installationChecker;
    }

    public int Weight => 2;

    public TranslationKeys? PrimaryNavigationButtonTextKey => TranslationKeys.Install;

    public TranslationKeys? SecondaryNavigationButtonTextKey => TranslationKeys.Cancel;

    public bool IsPrimaryNavigationButtonEnabled => true;

    public bool IsSecondaryNavigationButtonEnabled => true;

    public async Task OnActivated()
    {
        IsLorbeRelExtensionAvailable = await _availabilityState.CanAnyLorbeRelExtensionsBeInstalled();
        IsRalreRaExtensionAvailable = await _availabilityState.CanAnyRalreRaExtensionsBeInstalled();
        // Not awaited, so a failing analytics or consent handler does not block the step.
        _mediator.Publish(new InstallationSelectionShown()).SafeIgnore();
    }

    public Task OnFinished() =>
        _mediator.Publish(new InstallationProductsSelected(
            true,
            IsLorbeRelExtensionAvailable && IsLorbeRelExtensionSelected,
            IsRalreRaExtensionAvailable && IsRalreRaExtensionSelected,
            _installationChecker.IsBridaLiaInstalled()));

    partial void OnIsLorbeRelExtensionSelectedChanged(bool value) =>
        _mediator.Publish(new LorbeRelExtensionCheckBoxClicked(value ? "True" : "False")).SafeIgnore();
}
