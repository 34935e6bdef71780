/*
 * Lets a dialog's data context take part in closing and interaction when it implements ICanClose,
 * ICanRequestClose or IDialogInteractionAware. When it does not, the matching member falls back to
 * a default: CanClose yields true and OnInteraction completes at once. The capabilities are
 * captured only when the content instance is resolved, so calls made earlier also get the
 * defaults.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;

public class DialogZoneViewDecorator : ViewDecorator<DialogProperties>, ICanClose, ICanRequestClose, IDialogInteractionAware
{
    private ICanClose? _canClose;
    private ICanRequestClose? _canRequestClose;
    private IDialogInteractionAware? _dialogInteractionAware;

    public DialogZoneViewDecorator(
        IInstanceLocator<FrameworkElement> viewLocator,
        IInstanceLocator<object> dataContextLocator,
        DialogProperties properties)
        : base(properties, viewLocator, dataContextLocator) { }

    protected override void OnContentInstanceResolved()
    {
        // With no data context, no capabilities are captured.
        if (DataContext is not { } dataContext)
        {
            return;
        }

        _canClose = dataContext as ICanClose;
        _canRequestClose = dataContext as ICanRequestClose;
        _dialogInteractionAware = dataContext as IDialogInteractionAware;
    }

    public Task<bool> CanClose(DialogArgs args) => _canClose is null
        ? Task.FromResult(true)
        : _canClose!.CanClose(args);

    /// <summary>
    /// Handlers added while no ICanRequestClose is captured are discarded and never attached later,
    /// so subscribe after the content has been resolved.
    /// </summary>
    public event AsyncEventHandler<EventArgs>? RequestClose
    {
        add
        {
            if (_canRequestClose is not null)
            {
                _canRequestClose!.RequestClose += value;
            }
        }
        remove
        {
            if (_canRequestClose is not null)
            {
                _canRequestClose!.RequestClose -= value;
            }
        }
    }

    public Task OnInteraction(DialogArgs args) => _dialogInteractionAware is null
        ? Task.CompletedTask
        : _dialogInteractionAware!.OnInteraction(args);
}
