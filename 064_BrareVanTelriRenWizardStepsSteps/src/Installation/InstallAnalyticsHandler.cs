/*
 * Turns the end of an installation run into a service-quality analytics event.
 * InstallAnalyticsHandler listens for three MediatR notifications. A finished run goes straight to
 * the report, while a cancelled download or installation first records a cancelled result on the
 * installer. The report is built from the shared installation result: each finished product
 * becomes a ProductInstallationStatus, and their durations are summed. An InstallationFinished
 * analytics notification with trigger User and phase End is then published through the mediator.
 * That published type is the class declared here, not the InstallationHandling notification of the
 * same name that starts the flow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.InstallAnalytic;
using BrareVan.TelriRen.Shared.Analytics.Notifications;
using BrareVan.TelriRen.Shared.States;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation
{
    /// <summary>
    /// Payload for IServiceQualityAnalyticsNotification handlers; the list holds one entry per
    /// finished product, and Duration is the total across them.
    /// </summary>
    internal class InstallationFinished : IServiceQualityAnalyticsNotification
    {
        public InstallationFinished(int duration, BridaLiaLiteEventTrigger trigger, BridaLiaLiteEventPhase phase,
            List<ProductInstallationStatus> productInstallationStatus)
        {
            Duration = duration;
            Trigger = trigger;
            Phase = phase;
            ProductInstallationStatus = productInstallationStatus;
        }

        public int Duration { get; }

        public BridaLiaLiteEventTrigger Trigger { get; }

        public BridaLiaLiteEventPhase Phase { get; }

        public List<ProductInstallationStatus> ProductInstallationStatus { get; }
    }

    internal class InstallAnalyticsHandler : INotificationHandler<Progress.Messages.DownloadCancelled>,
        INotificationHandler<Progress.Messages.InstallationCancelled>,
        INotificationHandler<InstallationHandling.InstallationFinished>
    {
        private readonly IMediator _mediator;
        private readonly IInstallationResult _installationResult;
        private readonly Apps.ILorbeRelInstaller _lorbeRelInstaller;

        public InstallAnalyticsHandler(IMediator mediator, IInstallationResult installationResult,
            Apps.ILorbeRelInstaller lorbeRelInstaller)
        {
            _mediator = mediator;
            _installationResult = installationResult;
            _lorbeRelInstaller = lorbeRelInstaller;
        }

        public async Task Handle(Progress.Messages.DownloadCancelled notification,
            CancellationToken cancellationToken) => await CancelAndSendAnalytics();

        public async Task Handle(InstallationHandling.InstallationFinished notification,
            CancellationToken cancellationToken) => await SendFinishedInstallationAnalytics();

        public async Task Handle(Progress.Messages.InstallationCancelled notification,
            CancellationToken cancellationToken)
        {
            await CancelAndSendAnalytics();
        }

        /// <summary>
        /// The cancelled result is added before the report is built, so FinishedInstallations is
        /// read only after that call has run.
        /// </summary>
        private async Task CancelAndSendAnalytics()
        {
            _lorbeRelInstaller.AddCancelledResult();
            await SendFinishedInstallationAnalytics();
        }

        private async Task SendFinishedInstallationAnalytics()
        {
            var productInstallationStatus = _installationResult.FinishedInstallations
                .Select(kv => new ProductInstallationStatus(
                    kv.Key,
                    (int) kv.Value.Duration,
                    GetFinishResultFromExitCode(kv.Value.ExitCode),
                    kv.Value.DownloadUrl,
                    kv.Value.IsReinstall))
                .ToList();
            // Durations are summed in their source type and narrowed to int once, rather than
            // adding the already-cast per-product values.
            var duration = _installationResult.FinishedInstallations.Values.Sum(s => s.Duration);

            await _mediator.Publish(new InstallationFinished((int) duration, BridaLiaLiteEventTrigger.User,
                BridaLiaLiteEventPhase.End, productInstallationStatus));
        }

        /// <summary>
        /// User cancel is reported as AbortedByDeveloper and failure as FailDevice. Any other value
        /// throws inside ToList, so nothing is published for that run.
        /// </summary>
        private MooseProductInstallationStatus GetFinishResultFromExitCode(Shared.Models.ExitCode exitCode) =>
            exitCode switch
            {
                Shared.Models.ExitCode.Successful => MooseProductInstallationStatus.Success,
                Shared.Models.ExitCode.UserCanceled => MooseProductInstallationStatus.AbortedByDeveloper,
                Shared.Models.ExitCode.Failure => MooseProductInstallationStatus.FailDevice,
                _ => throw new ArgumentOutOfRangeException()
            };
    }
}
