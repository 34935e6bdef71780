/*
 * Contract whose Start method asynchronously runs a product installation.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling
{
    public interface IProductInstaller
    {
        Task Start();
    }
}
