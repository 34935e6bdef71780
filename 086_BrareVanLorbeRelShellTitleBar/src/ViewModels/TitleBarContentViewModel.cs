/*
 * Wraps one title bar item for Caliburn.Micro conduction. It exposes the item's content type and
 * view, and forwards its own activation and deactivation to the view's data context when that
 * context supports them.
 */
using System.Windows;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.LorbeRel.Shell.TitleBar.Zone;

namespace BrareVan.LorbeRel.Shell.TitleBar.ViewModels;

internal class TitleBarContentViewModel : Screen
{
    private readonly ViewViewModel _viewWithDataContext;

    public TitleBarContentViewModel(ViewViewModel viewWithDataContext, TitleBarContentType contentType)
    {
        _viewWithDataContext = viewWithDataContext;
        ContentType = contentType;
        // Reading View here makes ViewViewModel create and bind the view and data context during
        // construction, not later.
        View = _viewWithDataContext.View;
    }

    public TitleBarContentType ContentType { get; }

    public FrameworkElement View { get; }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // DataContext never returns null because a plain object stands in for it, so a missing
        // context fails this check and nothing is activated.
        if (_viewWithDataContext.DataContext is IActivate activate)
        {
            await activate.ActivateAsync(cancellationToken);
        }
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (_viewWithDataContext.DataContext is IDeactivate deactivate)
        {
            await deactivate.DeactivateAsync(close, cancellationToken);
        }
    }
}
