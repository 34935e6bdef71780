using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model for registering LorbeRel product on the UpdateService side (client V3).
    /// </summary>
    public class ProductRegistrationMessageV3 : JsonMessage
    {
        /// <summary>
        ///     Name of the LorbeRel application being registered.
        /// </summary>
        [JsonProperty("name")]
        public string? Name { get; set; }

        /// <summary>
        ///     Update preference for the LorbeRel application - either <term>stable</term> or <term>nightly</term>.
        /// </summary>
        [JsonProperty("channel")]
        public string? Channel { get; set; }
        
        /// <summary>
        ///     Opt in or out for background update
        /// </summary>
        [JsonProperty("bg_update")]
        public bool? BackgroundUpdate { get; set; }
    }
