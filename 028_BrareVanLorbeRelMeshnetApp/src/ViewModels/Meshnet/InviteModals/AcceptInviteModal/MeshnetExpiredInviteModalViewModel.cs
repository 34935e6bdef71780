/*
 * Expired-invite modal with no data of its own; Close only closes this screen.
 */
using Screen = Caliburn.Micro.Screen;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

internal class MeshnetExpiredInviteModalViewModel : Screen
{
    public async System.Threading.Tasks.Task Close()
    {
        await TryCloseAsync();
    }
}
