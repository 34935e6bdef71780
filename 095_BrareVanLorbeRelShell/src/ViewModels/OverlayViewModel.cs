/*
 * Keeps one overlay screen active at a time using a Caliburn.Micro conductor.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Shell.ViewModels;

public class OverlayViewModel : Conductor<Screen>.Collection.OneActive, IOverlay
{
    public async Task Activate(object screen)
    {
        await ActivateItemAsync((Screen)screen);
    }

    public async Task Deactivate()
    {
        // close: true closes the active item and removes it from the conductor's items.
        await DeactivateItemAsync(ActiveItem, close: true);
    }
}
