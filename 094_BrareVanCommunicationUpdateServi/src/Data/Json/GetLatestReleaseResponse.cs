using System;
using BrareVan.Communication.Ipc.Core.Abstract;

namespace BrareVan.Communication.UpdateService.Data.Json;

    /// <summary>
    ///     Response model for latest release information.
    /// </summary>
    public class GetLatestReleaseResponse : JsonMessage
    {
        /// <summary>
        /// Without JsonProperty names these fields use Newtonsoft's default naming, which is the
        /// property name.
        /// </summary>
        public Version? Version { get; set; }

        public string? Title { get; set; }

        public string? Description { get; set; }
    }
