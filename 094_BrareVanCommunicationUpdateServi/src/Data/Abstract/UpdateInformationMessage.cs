using Newtonsoft.Json;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Abstract;

    /// <summary>
    ///     Defines common properties of all json messages containing update information.
    /// </summary>
    public abstract class UpdateInformationMessage : SessionMessage
    {
        /// <summary>
        ///     Version of update.
        /// </summary>
        [JsonProperty("version")]
        public string? Version { get; set; }

        /// <summary>
        ///     Path to the update package.
        /// </summary>
        [JsonProperty("path")]
        public string? Path { get; set; }

        /// <summary>
        ///     Title of the update.
        /// </summary>
        [JsonProperty("title")]
        public string? Title { get; set; }

        /// <summary>
        ///     Description of the update.
        /// </summary>
        [JsonProperty("description")]
        public string? Description { get; set; }
    }
