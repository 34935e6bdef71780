/*
 * Pause and resume control, with Wait returning a task for callers to await.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Progress
{
    public interface IPausable
    {
        Task Wait();
        void Pause();
        void Resume();
    }
}
