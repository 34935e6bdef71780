using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model universal for several requests.
    /// </summary>
    public class SimpleProductRequestMessage : JsonMessage
    {
        /// <summary>
        ///     Name of the LorbeRel application being registered.
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        ///     The version number of the LorbeRel application.
        /// </summary>
        [JsonProperty("version")]
        public string? Version { get; set; }
    }
