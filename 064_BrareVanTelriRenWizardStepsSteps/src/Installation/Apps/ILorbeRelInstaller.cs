/*
 * Contract for an asynchronous LorbeRel install that reports integer progress, exposes a Pausable
 * to suspend it, and records a cancelled result.
 */
using BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress;
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps
{
    internal interface ILorbeRelInstaller
    {
        Task InstallAsync(IProgress<int> progress);
        void AddCancelledResult();
        Pausable InstallationPausable { get; }
    }
}
