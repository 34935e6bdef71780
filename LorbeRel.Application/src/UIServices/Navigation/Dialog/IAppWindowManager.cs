using System;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

public interface IAppWindowManager
{
    event EventHandler<WindowShownEventArgs> WindowShown;

    /// <summary> Shows the screen in its own window and completes when it closes. </summary>
    Task ShowAsync(Screen screen, bool shouldShowOverlay);

    Task<bool?> ShowDialogAsync(object rootModel);
}
