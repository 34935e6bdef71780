using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Navigation.State;
using BrareVan.LorbeRel.Shell.Navigation.Window.Activation.Strategies;
using BrareVan.LorbeRel.Shell.ViewModels;

namespace BrareVan.LorbeRel.Shell.Views;

/// <summary>
/// Every navigation starts at the root segment, the shell: its window is bound to the shell view
/// model on first use, then shown and brought to the front. Once it is shown the app is ready, and
/// the deep links waiting for that go on.
/// </summary>
internal sealed class ShellWindowActivationStrategy(Func<ShellView> shellView, IShellViewModel viewModel, IDispatcher dispatcher,
    IAppReadyWaiter appReadyWaiter)
    : IWindowActivationStrategy
{
    public Task Activate(NavigationState state, CancellationToken ct) =>
        dispatcher.InvokeAsync(async () =>
        {
            // The window is created (once, a singleton) on the UI thread.
            var view = shellView();
            if (!ReferenceEquals(view.DataContext, viewModel))
            {
                ViewModelBinder.Bind(viewModel, view, null);
                System.Windows.Application.Current.MainWindow = view;
            }

            if (!view.IsVisible)
            {
                view.Show();
            }

            view.Activate();
            await appReadyWaiter.Release();
        }, ct);
}
