/*
 * Shows a window modally, sending ChangeOverlayState true before it and false once the window has
 * closed.
 */
using MediatR;
using System.Threading.Tasks;
using System.Windows;

namespace BrareVan.TelriRen.Shared.PopupService;

public class PopupService : IPopupService
{
    private readonly IMediator _mediator;

    public PopupService(IMediator mediator)
    {
        _mediator = mediator;
    }

    public async Task ShowPopupAsync(Window window)
    {
        await _mediator.Send(new ChangeOverlayState(true));

        TaskCompletionSource<bool> tcs = new();
        // The Closed handler completes the task that the method awaits before it lowers the
        // overlay.
        window.Closed += (_, _) => tcs.SetResult(true);
        window.ShowDialog();

        await tcs.Task;

        await _mediator.Send(new ChangeOverlayState(false));
    }
}
