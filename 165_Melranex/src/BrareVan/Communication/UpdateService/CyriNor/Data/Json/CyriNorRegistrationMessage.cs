using BrareVan.Communication.UpdateService.Data.Json;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Registers the CyriNor product with the update service. Same fields as <see cref="ProductRegistrationMessageV3"/>.</summary>
public class CyriNorRegistrationMessage : ProductRegistrationMessageV3
{
}
