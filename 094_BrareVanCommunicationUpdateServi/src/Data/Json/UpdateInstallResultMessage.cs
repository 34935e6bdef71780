using Newtonsoft.Json;
using BrareVan.Communication.UpdateService.Data.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Data model for sending update information along with an installation result.
    /// </summary>
    public class UpdateInstallResultMessage : UpdateInformationMessage
    {
        /// <summary>
        ///     Status of the update attempt.
        /// </summary>
        [JsonProperty("install_success")]
        public bool InstallSuccess { get; set; }

        /// <summary>
        ///     Code id of the update installation exit code.
        /// </summary>
        [JsonProperty("exit_code")]
        public int ExitCode { get; set; }
    }
