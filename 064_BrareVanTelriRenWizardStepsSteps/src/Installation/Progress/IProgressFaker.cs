/*
 * Contract for reporting install progress through IProgress, starting from a given value, under
 * control of a Pausable.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress
{
    internal interface IProgressFaker
    {
        Task PausableFakeInstallProgress(
            IProgress<int> progress,
            int currentProgress,
            Pausable pausable);
    }
}
