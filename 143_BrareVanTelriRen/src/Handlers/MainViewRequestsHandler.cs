using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Shared.PopupService;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.WindowsRegistry;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Download.Requests;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Requests;
using BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished.Messages;
using MediatR;

namespace BrareVan.TelriRen.Handlers;

/// <summary>
/// Answers the wizard's requests to the main window: which step shows, the navigation buttons'
/// texts, states and actions, the language picker and the overlay.
/// </summary>
internal class MainViewRequestsHandler :
    IRequestHandler<SetMainViewActiveItem>,
    IRequestHandler<RefreshNavigationButtonsText>,
    IRequestHandler<SetPrimaryButtonEnabled>,
    IRequestHandler<SetSecondaryNavigationButtonEnabledState>,
    IRequestHandler<ToggleLanguageButtonVisibility>,
    IRequestHandler<ChangeOverlayState>,
    IRequestHandler<SetCancelInstallAction>,
    IRequestHandler<SetCancelDownloadAction>,
    IRequestHandler<SetInstallationFinishedActions>
{
    private const string LorbeRelRegistryUninstallPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\{19465C24-3D5D-4327-B99F-3CC0A1D38151}_is1";
    private readonly MainViewModel _mainViewModel;
    private readonly IMainActionState _actionState;
    private readonly IMediator _mediator;
    private readonly IRegistryManager _registryManager;

    public MainViewRequestsHandler(MainViewModel mainViewModel, IMainActionState actionState, IMediator mediator, IRegistryManager registryManager)
    {
        _mainViewModel = mainViewModel;
        _actionState = actionState;
        _mediator = mediator;
        _registryManager = registryManager;
    }

    /// <summary>
    /// A new step starts with Next (primary) moving the wizard on and Cancel (secondary) closing the
    /// installer, until the step asks for other actions.
    /// </summary>
    public Task<Unit> Handle(SetMainViewActiveItem request, CancellationToken cancellationToken)
    {
        _actionState.PrimaryAction = () => _mediator.Send(new ChangeWizardStep());
        _actionState.SecondaryAction = CloseInstaller;
        _mainViewModel.ActiveItem = request.ViewModel;
        return Unit.Task;
    }

    public Task<Unit> Handle(RefreshNavigationButtonsText request, CancellationToken cancellationToken)
    {
        _mainViewModel.UpdateNavigationButtonsText(request.Caller as IWizardStep);
        return Unit.Task;
    }

    public Task<Unit> Handle(SetPrimaryButtonEnabled request, CancellationToken cancellationToken)
    {
        _mainViewModel.IsPrimaryButtonEnabled = request.IsEnabled;
        return Unit.Task;
    }

    public Task<Unit> Handle(SetSecondaryNavigationButtonEnabledState request, CancellationToken cancellationToken)
    {
        _mainViewModel.IsSecondaryButtonEnabled = request.IsEnabled;
        return Unit.Task;
    }

    public Task<Unit> Handle(ToggleLanguageButtonVisibility request, CancellationToken cancellationToken)
    {
        _mainViewModel.IsLocalizationEnabled = request.IsVisible;
        return Unit.Task;
    }

    public Task<Unit> Handle(ChangeOverlayState request, CancellationToken cancellationToken)
    {
        _mainViewModel.ShowOverlayColor = request.IsVisible;
        return Unit.Task;
    }

    public Task<Unit> Handle(SetCancelInstallAction request, CancellationToken cancellationToken)
    {
        _actionState.SecondaryAction = () => _mediator.Send(new CancelInstallation());
        return Unit.Task;
    }

    public Task<Unit> Handle(SetCancelDownloadAction request, CancellationToken cancellationToken)
    {
        _actionState.SecondaryAction = () => _mediator.Send(new CancelDownload(request.Pausable));
        return Unit.Task;
    }

    /// <summary>
    /// Launch (primary) is offered only when the app got installed; Close (secondary) always.
    /// </summary>
    public Task<Unit> Handle(SetInstallationFinishedActions request, CancellationToken cancellationToken)
    {
        _actionState.PrimaryAction = request.IsLorbeRelInstalled ? LaunchLorbeRel : null;
        _actionState.SecondaryAction = async () =>
        {
            await _mediator.Publish(new CloseInstallerClicked());
            await CloseInstaller();
        };
        return Unit.Task;
    }

    private async Task LaunchLorbeRel()
    {
        await _mediator.Publish(new OpenBridaLiaClicked());
        // The setup records the app's executable as its uninstall entry's icon.
        if (_registryManager.GetLocalMachineRegistryValue(LorbeRelRegistryUninstallPath, "DisplayIcon") is string appPath)
        {
            Process.Start(new ProcessStartInfo(appPath.Split(',')[0]) { UseShellExecute = true })?.Dispose();
        }

        await CloseInstaller();
    }

    private static Task CloseInstaller()
    {
        Environment.Exit(0);
        return Task.CompletedTask;
    }
}
