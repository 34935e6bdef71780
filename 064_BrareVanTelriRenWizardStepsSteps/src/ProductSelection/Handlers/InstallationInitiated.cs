/*
 * Turns a product-selection message into an installation-start analytics event.
 * SelectedProductsAnalyticsHandler receives InstallationProductsSelected, builds one pending
 * ProductInstallationStatus entry for each component implied by the selection flags, and publishes
 * an InstallationInitiated notification with duration 0 and a User trigger. InstallationInitiated
 * is a read-only carrier whose Phase is fixed to Start by its constructor. SelectedProductsHandler
 * also handles the same message, and MediatR delivers a published notification to every registered
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.InstallAnalytic;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
using BrareVan.TelriRen.Shared.Messages;
using MediatR;

namespace BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Handlers;

internal class InstallationInitiated : IServiceQualityAnalyticsNotification
{
    public int Duration { get; }
    public BridaLiaLiteEventTrigger Trigger { get; }
    public BridaLiaLiteEventPhase Phase { get; }
    /// <summary>
    /// The list is stored as passed, not copied, so later changes made by the caller show through.
    /// </summary>
    public List<ProductInstallationStatus> ProductInstallationStatus { get; }

    public InstallationInitiated(int duration, BridaLiaLiteEventTrigger trigger, List<ProductInstallationStatus> productInstallationStatus)
    {
        Duration = duration;
        Trigger = trigger;
        // Phase is not a constructor parameter; every instance reports Start.
        Phase = BridaLiaLiteEventPhase.Start;
        ProductInstallationStatus = productInstallationStatus;
    }
}

internal class SelectedProductsAnalyticsHandler : INotificationHandler<InstallationProductsSelected>
{
    private readonly IMediator _mediator;

    public SelectedProductsAnalyticsHandler(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task Handle(InstallationProductsSelected notification, CancellationToken cancellationToken)
    {
        // Stays empty if no flag is set, and the event is still published with an empty list.
        List<ProductInstallationStatus> productInstallationStatus = new();
        if (notification.IsLorbeRelSelected)
        {
            // Only the LorbeRel entry carries the reinstall flag from the message; every extension
            // entry passes false. All entries use the same 0, pending status and empty string.
            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.LorbeRel,
                0,
                MooseProductInstallationStatus.pending,
                string.Empty,
                notification.IsLorbeRelReinstall));
        }

        // One extension selection expands to three components, so choosing both extensions yields
        // six entries plus LorbeRel, seven in all.
        if (notification.IsLorbeRelExtensionSelected)
        {
            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.LorbeRelExtension,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));

            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.LorbeRelExtensionWin,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));

            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.FileServiceProviderExtensionX64,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));
        }

        if (notification.IsRalreRaExtensionSelected)
        {
            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.RalreRaExtension,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));

            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.RalreRaExtensionWin,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));

            productInstallationStatus.Add(new ProductInstallationStatus(
                Shared.Models.InstallationComponent.RalreRaExtensionFileServiceProvider,
                0,
                MooseProductInstallationStatus.pending,
                "",
                false));
        }

        // The event is awaited and the incoming cancellationToken is forwarded, so publish
        // failures and cancellation reach whoever published the original message.
        await _mediator.Publish(new InstallationInitiated(0, BridaLiaLiteEventTrigger.User, productInstallationStatus), cancellationToken);
    }
}
