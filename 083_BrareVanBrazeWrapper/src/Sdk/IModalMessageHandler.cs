namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Handles display of modal messages.
/// </summary>
public interface IModalMessageHandler
{
    /// <summary>
    /// Handles and displays a modal message.
    /// </summary>
    Task HandleModalAsync(Models.ModalDialogMessage modalDialogData, CancellationToken ct);
}
