using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Asks the update service to install a product.</summary>
public class InstallProductMessage : JsonMessage
{
    [JsonProperty("name")]
    public string? Name { get; set; }
}
