/*
 * Shows a fixed title, body and primary button text handed in at construction, and closes itself
 * when Close is called.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.InviteModals.AcceptInviteModal;

internal class OldMeshnetAcceptPopupErrorModalViewModel : Screen
{
    public OldMeshnetAcceptPopupErrorModalViewModel(string title, string body, string primaryButtonText)
    {
        Title = title;
        Body = body;
        PrimaryButtonText = primaryButtonText;
    }

    public string Title { get; }
    public string Body { get; }
    public string PrimaryButtonText { get; }

    public async Task Close()
    {
        await TryCloseAsync();
    }
}
