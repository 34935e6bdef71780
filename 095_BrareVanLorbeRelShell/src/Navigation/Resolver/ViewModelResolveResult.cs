/*
 * Pairs a resolved Screen with the child lifetime scope it came from, and turns the screen's first
 * deactivation into its own Deactivated event so that an owner can dispose of both. Dispose
 * releases the scope once and drops both references; later calls do nothing.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal sealed class ViewModelResolveResult : IDisposable
{
    public Screen ViewModel { get; private set; }

    private bool _disposed;
    private ILifetimeScope? _scope;

    public event EventHandler<ViewModelResolveResult>? Deactivated;

    public ViewModelResolveResult(Screen viewModel, ILifetimeScope scope)
    {
        _scope = scope ?? throw new ArgumentNullException(nameof(scope));
        ViewModel = viewModel ?? throw new ArgumentNullException(nameof(viewModel));
        ViewModel.Deactivated += ViewModelOnDeactivated;
    }

    /// <summary>
    /// Unsubscribing before raising means this result reports at most one deactivation. The event
    /// passes the result as both sender and argument.
    /// </summary>
    private Task ViewModelOnDeactivated(object sender, DeactivationEventArgs e)
    {
        Unsubscribe();
        Deactivated?.Invoke(this, this);
        return Task.CompletedTask;
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _scope?.Dispose();
        Unsubscribe();

        _scope = null;
        ViewModel = null!;

        _disposed = true;
    }

    private void Unsubscribe()
    {
        // Exceptions from removing the handler are swallowed, so Dispose and the deactivation path
        // still finish.
        try
        {
            ViewModel.Deactivated -= ViewModelOnDeactivated;
        }
        catch
        {
        }
    }
}
