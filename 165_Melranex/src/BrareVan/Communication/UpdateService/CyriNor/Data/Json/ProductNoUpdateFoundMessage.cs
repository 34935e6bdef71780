using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Session-only notice that no updates were found. Same fields as <see cref="SimpleServerRequestMessage"/>.</summary>
public class ProductNoUpdateFoundMessage : SimpleServerRequestMessage
{
}
