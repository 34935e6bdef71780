/*
 * MediatR notifications and handlers that connect installation events to the installation view and
 * to the window state. InstallationProgressHandler copies progress percentages and step labels
 * into the view model and switches the view into rollback mode on cancellation.
 * InstallationWindowFocusHandler makes the window top-most while a browser-extension product is
 * being processed and clears that a second after installation finishes.
 * ProductInstallationStateChanged is handled by both classes, so a single publish updates the
 * label and may also change window focus. The pause handler forwards pause and resume requests to
 * the LorbeRel installer's pausable object.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.TelriRen.Shared.Extensions;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.Requests;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions.Installers;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Messages;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;

internal sealed record InstallationProgressed(int ProgressInPercentage) : INotification;

/// <summary>
/// The explicit getter-only properties replace the positional ones, so both values are read-only
/// after construction.
/// </summary>
internal sealed record ProductInstallationStateChanged(TranslationKeys? InstallationDescription, Product Product) : INotification
{
    public TranslationKeys? InstallationDescription { get; } = InstallationDescription;

    public Product Product { get; } = Product;
}

internal class InstallationProgressHandler : INotificationHandler<InstallationProgressed>, INotificationHandler<ProductInstallationStateChanged>, INotificationHandler<InstallationCancelled>
{
    private readonly IInstallationViewModel _installViewModel;

    public InstallationProgressHandler(IInstallationViewModel installationViewModel)
    {
        _installViewModel = installationViewModel;
    }

    public Task Handle(InstallationProgressed notification, CancellationToken cancellationToken)
    {
        // The value is stored as given. ProductInstaller publishes cumulative percentages across
        // all selected products, not per-product ones.
        _installViewModel.Progress = notification.ProgressInPercentage;
        return Task.CompletedTask;
    }

    public Task Handle(ProductInstallationStateChanged notification, CancellationToken cancellationToken)
    {
        _installViewModel.InstallationProgressLabel = notification.InstallationDescription;
        return Task.CompletedTask;
    }

    public Task Handle(InstallationCancelled notification, CancellationToken cancellationToken)
    {
        // Cancellation overrides whatever label the last state change set and marks the view as
        // rolling back.
        _installViewModel.InstallationProgressLabel = TranslationKeys.WizardInstallationRollbackInProgress;
        _installViewModel.IsRollingBack = true;
        return Task.CompletedTask;
    }
}

internal class InstallationWindowFocusHandler : INotificationHandler<InstallationFinished>, INotificationHandler<ProductInstallationStateChanged>
{
    private readonly IMediator _mediator;

    public InstallationWindowFocusHandler(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task Handle(InstallationFinished notification, CancellationToken cancellationToken)
    {
        // The delay observes the token. If the token is cancelled during the wait, the await
        // throws, and top-most is never cleared by this handler.
        await Task.Delay(1000, cancellationToken);
        await _mediator.Send(new SetTopMostValue(false), cancellationToken);
    }

    public async Task Handle(ProductInstallationStateChanged notification, CancellationToken cancellationToken)
    {
        switch (notification.Product)
        {
            // Only the two extension products raise the window. Other products leave top-most
            // unchanged, and nothing here lowers it until InstallationFinished arrives.
            case Product.ChromiumExtension or Product.FirefoxExtension:
                await _mediator.Send(new SetTopMostValue(true), cancellationToken);
                break;
            default:
                break;
        }
    }
}

internal sealed record PauseLorbeRelInstallation : IRequest;

internal sealed record ResumeLorbeRelInstallation : IRequest;

internal class LorbeRelInstallerPauseHandler : IRequestHandler<PauseLorbeRelInstallation>, IRequestHandler<ResumeLorbeRelInstallation>
{
    private readonly ILorbeRelInstaller _lorbeRelInstaller;

    public LorbeRelInstallerPauseHandler(ILorbeRelInstaller lorbeRelInstaller)
    {
        _lorbeRelInstaller = lorbeRelInstaller;
    }

    public Task<Unit> Handle(PauseLorbeRelInstallation request, CancellationToken cancellationToken)
    {
        // Both requests act on the InstallationPausable object that the installer exposes when
        // each request is handled.
        _lorbeRelInstaller.InstallationPausable.Pause();
        return Unit.Task;
    }

    public Task<Unit> Handle(ResumeLorbeRelInstallation request, CancellationToken cancellationToken)
    {
        _lorbeRelInstaller.InstallationPausable.Resume();
        return Unit.Task;
    }
}
