/*
 * Holds fixed title, body and button texts for the accept error popup; the accept modal fills them
 * from its own error properties.
 */
using System.Threading.Tasks;
using Screen = Caliburn.Micro.Screen;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.InviteModals.AcceptInviteModal;

/// <summary>
/// ViewModel to display error message received during meshnet invite accept
/// </summary>
internal class MeshnetAcceptPopupErrorModalViewModel : Screen
{
    public MeshnetAcceptPopupErrorModalViewModel(
        string title,
        string body,
        string primaryButtonText)
    {
        Title = title;
        Body = body;
        PrimaryButtonText = primaryButtonText;
    }

    public string Title { get; }

    public string Body { get; }

    public string PrimaryButtonText { get; }

    /// <summary>
    /// Closes only this popup screen when the user dismisses it.
    /// </summary>
    public async Task Close()
    {
        await TryCloseAsync();
    }
}
