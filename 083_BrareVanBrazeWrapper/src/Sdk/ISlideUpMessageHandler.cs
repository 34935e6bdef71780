namespace BrareVan.BrazeWrapper.Sdk;

/// <summary>
/// Handles display of slide-up notifications/banners.
/// </summary>
/// <remarks>
/// This interface exists to encapsulate the logic for delivering message data to the host application.
/// </remarks>
public interface ISlideUpMessageHandler
{
    /// <summary>
    /// Handles and displays a slide-up message notification.
    /// </summary>
    Task HandleSlideUpAsync(Models.SlideUpMessage messageData, CancellationToken ct);
}
