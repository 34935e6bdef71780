using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Request model for retrieving latest release information.
    /// </summary>
    public class GetLatestReleaseMessage : JsonMessage
    {
        /// <summary>
        ///     Name of the LorbeRel application.
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        ///     Update preference for the LorbeRel application - either <term>stable</term> or <term>nightly</term>.
        /// </summary>
        [JsonProperty("channel")]
        public string? Channel { get; set; }
    }
