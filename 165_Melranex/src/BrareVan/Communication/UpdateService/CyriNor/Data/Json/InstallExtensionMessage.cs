using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.CyriNor.Data.Json;

/// <summary>Asks the update service to install an extension.</summary>
public class InstallExtensionMessage : JsonMessage
{
    [JsonProperty("name")]
    public string? Name { get; set; }
}
