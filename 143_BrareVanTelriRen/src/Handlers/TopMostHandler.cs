using System.Threading;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Requests;
using MediatR;

namespace BrareVan.TelriRen.Handlers;

/// <summary>
/// Keeps the main window above others while browser extensions install.
/// </summary>
internal class TopMostHandler : IRequestHandler<SetTopMostValue>
{
    private readonly MainWindow _mainWindow;

    public TopMostHandler(MainWindow mainWindow)
    {
        _mainWindow = mainWindow;
    }

    public async Task<Unit> Handle(SetTopMostValue request, CancellationToken cancellationToken)
    {
        await _mainWindow.Dispatcher.InvokeAsync(() => _mainWindow.Topmost = request.IsTopMost);
        return Unit.Value;
    }
}
