/*
 * A modal with no data of its own whose only action, Close, closes it.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.AcceptInviteModal;

internal class OldMeshnetExpiredInviteModalViewModel : Screen
{
    public async Task Close()
    {
        await TryCloseAsync();
    }
}
