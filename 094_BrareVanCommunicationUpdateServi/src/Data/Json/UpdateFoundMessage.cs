using Newtonsoft.Json;
using BrareVan.Communication.UpdateService.Data.Abstract;
using BrareVan.Communication.UpdateService.Data.Enums;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model for sending update information along with a download action.
    /// </summary>
    public class UpdateFoundMessage : UpdateInformationMessage
    {
        /// <summary>
        ///     Defines how client code should handle the update.
        /// </summary>
        [JsonProperty("download")]
        public DownloadAction DownloadAction { get; set; }
    }
