/*
 * Declares one method taking a ViewModelResolveResult; timing is left to implementations.
 */
using BrareVan.LorbeRel.Shell.Navigation.Resolver;

namespace BrareVan.LorbeRel.Shell.Navigation.Disposal;

internal interface IViewModelDisposer
{
    public void SaveForDisposal(ViewModelResolveResult viewModelResolveResult);
}
