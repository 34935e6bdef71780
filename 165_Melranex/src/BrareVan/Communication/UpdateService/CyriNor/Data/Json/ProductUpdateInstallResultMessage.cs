using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Update information sent with an install result. Same fields as <see cref="UpdateInstallResultMessage"/>.</summary>
public class ProductUpdateInstallResultMessage : UpdateInstallResultMessage
{
}
