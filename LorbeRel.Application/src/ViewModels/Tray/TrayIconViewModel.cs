using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Tray;

namespace LorbeRel.Application.ViewModels.Tray;

/// <summary>
/// The tray icon's actions: open the window, or quit the app.
/// </summary>
public class TrayIconViewModel(IEventFacade eventFacade) : PropertyChangedBase
{
    public Task ShowShell() => eventFacade.Publish(new ShowShell(), default);

    public void Exit() => System.Windows.Application.Current?.Shutdown();
}
