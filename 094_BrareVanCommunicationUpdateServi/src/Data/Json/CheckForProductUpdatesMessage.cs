using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model for checking for product updates.
    /// </summary>
    public class CheckForProductUpdatesMessage : JsonMessage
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

        /// <summary>
        ///     Update preference for the LorbeRel application - either <term>stable</term> or <term>nightly</term>.
        /// </summary>
        [JsonProperty("channel")]
        public string? Channel { get; set; }

        /// <summary>
        ///     Whether the check has been initiated by the end user.
        /// </summary>
        [JsonProperty("is_manual")]
        public bool IsManual { get; set; }
    }
