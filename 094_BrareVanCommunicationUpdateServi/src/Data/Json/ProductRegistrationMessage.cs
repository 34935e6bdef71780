/*
 * Adds feed, polling and download-path fields to the inherited V2 and V3 registration data, all
 * serialized as one JSON object.
 */
using System;
using Newtonsoft.Json;

namespace BrareVan.Communication.UpdateService.Data.Json;

[Obsolete("Message will be removed; use the V3 version")]
public class ProductRegistrationMessage : ProductRegistrationMessageV2
{
    [JsonProperty("feed_url")]
    public string FeedUrl { get; set; }

    [JsonProperty("poll_interval")]
    public ulong PollInterval { get; set; }

    [JsonProperty("download_path")]
    public string DownloadSavePath { get; set; }
}
