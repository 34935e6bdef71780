/*
 * Lets callers restrict, unrestrict or resize the shell window by queuing the matching
 * ShellViewModel call on the injected dispatcher instead of running it directly.
 */
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.ViewModels;

namespace BrareVan.LorbeRel.Shell.Views;

internal class ShellWindowController : IShellWindowController
{
    private readonly ShellViewModel _vm;
    private readonly IDispatcher _dispatcher;

    public ShellWindowController(ShellViewModel vm, IDispatcher dispatcher)
    {
        _vm = vm;
        _dispatcher = dispatcher;
    }

    public void ClearConstraints()
    {
        // BeginInvoke queues the call without waiting, so the change may not be applied when this
        // method returns.
        _dispatcher.BeginInvoke(() => _vm.UnrestrictWindowControls());
    }

    public void ConstrainWindow()
    {
        _dispatcher.BeginInvoke(() => _vm.RestrictWindowControls());
    }

    public void SetDefaultWindowSize()
    {
        _dispatcher.BeginInvoke(() => _vm.SetDefaultWindowSize());
    }
}
