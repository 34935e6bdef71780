using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Update information sent when updates were found. Same fields as <see cref="UpdateFoundMessage"/>.</summary>
public class ProductUpdateFoundMessage : UpdateFoundMessage
{
}
