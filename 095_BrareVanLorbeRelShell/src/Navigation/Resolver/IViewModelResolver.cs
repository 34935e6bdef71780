/*
 * Contract turning a name string into a ViewModelResolveResult for navigation.
 */
namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal interface IViewModelResolver
{
    public ViewModelResolveResult ResolveByName(string name);
}
