/*
 * IPausable that never pauses: Wait completes immediately, and Pause and Resume do nothing.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress
{
    internal class NullPausable : IPausable
    {
        public Task Wait() => Task.CompletedTask;

        public void Pause()
        {
        }

        public void Resume()
        {
        }
    }
}
