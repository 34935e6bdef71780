/*
 * Notification of one product's installation ending, with its raw integer exit code. The declared
 * fields take the place of the record's generated properties.
 */
using MediatR;
using BrareVan.TelriRen.Shared.Models;
using Notification = MediatR.INotification;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ServiceQuality
{
    internal sealed record ProductInstallationFinished(
        InstallationComponent Product,
        int ExitCode) : Notification
    {
        public readonly InstallationComponent Product = Product;

        public readonly int ExitCode = ExitCode;
    }
}
