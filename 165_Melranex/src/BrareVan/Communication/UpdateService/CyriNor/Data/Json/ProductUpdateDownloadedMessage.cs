using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Update information sent when an update was downloaded. Same fields as <see cref="UpdateDownloadedMessage"/>.</summary>
public class ProductUpdateDownloadedMessage : UpdateDownloadedMessage
{
}
