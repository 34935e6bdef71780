/*
 * Data-less notifications; InstallAnalyticsHandler handles both, recording a cancelled result
 * before reporting.
 */
using MediatR;
using Notification = MediatR.INotification;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress.Messages
{
    internal sealed record DownloadCancelled : Notification;

    internal sealed record InstallationCancelled : Notification;
}
