using Newtonsoft.Json;
using BrareVan.Communication.UpdateService.Data.Abstract;
using BrareVan.Communication.UpdateService.Data.Enums;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model for sending update information along with an installation action.
    /// </summary>
    public class UpdateDownloadedMessage : UpdateInformationMessage
    {
        /// <summary>
        ///     Defines how client code should handle the update.
        /// </summary>
        [JsonProperty("install")]
        public InstallAction InstallAction { get; set; }
    }
