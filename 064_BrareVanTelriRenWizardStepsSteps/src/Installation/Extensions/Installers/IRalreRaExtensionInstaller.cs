/*
 * Contract for asynchronously installing the RalreRa extension while reporting integer progress.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Extensions.Installers;

public interface IRalreRaExtensionInstaller
{
    Task InstallAsync(IProgress<int> progress);
}
