/*
 * Contract for asynchronously uninstalling LorbeRel and returning an integer result.
 */
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.Apps
{
    internal interface IProductUninstaller
    {
        Task<int> UninstallLorbeRel();
    }
}
