/*
 * Resolves a screen by name and registers the result with the disposer, so the screen's scope is
 * released on deactivation or when the disposer itself is disposed. A failed resolve registers
 * nothing.
 */
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Navigation.Disposal;
using BrareVan.LorbeRel.Shell.Navigation.Resolver;

namespace BrareVan.LorbeRel.Shell.Navigation.ViewModel;

internal class ViewModelInstanceCreator : IViewModelInstanceCreator
{
    private readonly IViewModelResolver _resolver;
    private readonly IViewModelDisposer _disposer;

    public ViewModelInstanceCreator(
        IViewModelResolver resolver,
        IViewModelDisposer disposer)
    {
        _resolver = resolver;
        _disposer = disposer;
    }

    public Screen CreateInstance(string name)
    {
        var resolved = _resolver.ResolveByName(name);
        _disposer.SaveForDisposal(resolved);
        return resolved.ViewModel;
    }
}
