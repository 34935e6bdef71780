/*
 * Builds a Caliburn.Micro Screen from a name; null is a permitted result.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Shell.Navigation.ViewModel;

internal interface IViewModelInstanceCreator
{
    public Screen? CreateInstance(string name);
}
