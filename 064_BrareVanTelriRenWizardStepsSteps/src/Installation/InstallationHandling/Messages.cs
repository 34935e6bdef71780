/*
 * Data-less notifications; InstallationFinished is the one InstallAnalyticsHandler turns into an
 * analytics report.
 */
using MediatR;
using Notification = MediatR.INotification;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling
{
    internal sealed record ExtensionInstallationStarted : Notification;

    internal sealed record InstallationFinished : Notification;
}
