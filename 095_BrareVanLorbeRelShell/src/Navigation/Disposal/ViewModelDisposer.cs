using System;
using System.Collections.Generic;
using System.Linq;
using BrareVan.LorbeRel.Shell.Navigation.Resolver;

namespace BrareVan.LorbeRel.Shell.Navigation.Disposal;

internal sealed class ViewModelDisposer : IViewModelDisposer, IDisposable
{
    private readonly ICollection<ViewModelResolveResult> _resolvedModels =
        new List<ViewModelResolveResult>();

    public void SaveForDisposal(ViewModelResolveResult viewModelResolveResult)
    {
        viewModelResolveResult.Deactivated += OnResolvedViewModelDeactivated;
        _resolvedModels.Add(viewModelResolveResult);
    }

    /// <summary>
    /// Called when a screen is deactivated, so the screen's scope is freed as soon as that screen
    /// closes.
    /// </summary>
    private void OnResolvedViewModelDeactivated(object? sender, ViewModelResolveResult e)
    {
        DisposeOfSingle(e);
    }

    private void DisposeOfSingle(ViewModelResolveResult viewModelResolveResult)
    {
        // Unsubscribing first ensures a later Dispose of the disposer cannot handle the same
        // result twice.
        viewModelResolveResult.Deactivated -= OnResolvedViewModelDeactivated;
        viewModelResolveResult.Dispose();
        _resolvedModels.Remove(viewModelResolveResult);
    }

    public void Dispose()
    {
        // According to
        // https://caliburnmicro.com/documentation/start-and-close#screen, the
        // framework calls Activated when a view model is shown.
        // However, in current implementation lorberel will never use Screen#Activated in
        // navigation service's CloseSilently() method. This way the screens left open will never
        // trigger Screen#Deactivated in cases of closing the ShellView. The view model disposer
        // will never be notified in cases of closing ShellView.
        // The disposer is disposed on closing of ShellView and we must clean up for all resolved
        // models manualy.

        foreach (var resolved in _resolvedModels.Reverse().ToList())
        {
            DisposeOfSingle(resolved);
        }
    }
}
