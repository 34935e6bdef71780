using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;

internal interface IMeshnetTrafficRoutingValidator
{
    Task<bool> CanStartTrafficRouting();
}
