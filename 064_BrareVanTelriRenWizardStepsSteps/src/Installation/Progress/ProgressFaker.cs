/*
 * Simulates install progress up to 99 in random steps, waiting on a Pausable after each report.
 */
using System.Threading.Tasks;
using System;
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress
{
    internal class ProgressFaker : IProgressFaker
    {
        [ExcludeFromCodeCoverage]
        public async Task PausableFakeInstallProgress(IProgress<int> progress, int currentProgress,
            Pausable pausable)
        {
            while (currentProgress < 99)
            {
                // Next(1, 4) yields 1 to 3. From 97, a step of 3 gives 100, which is clamped to 99
                // and reported, and the loop ends. A start at 99 or more reports nothing.
                currentProgress += new Random().Next(1, 4);
                if (currentProgress > 99)
                {
                    currentProgress = 99;
                }

                progress.Report(currentProgress);
                await pausable.Wait();
                await Task.Delay(new Random().Next(500, 1500));
            }
        }
    }
}
