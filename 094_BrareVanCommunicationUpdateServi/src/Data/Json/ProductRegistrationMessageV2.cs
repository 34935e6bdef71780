/*
 * Adds install location and version fields to the V3 registration data; Newtonsoft maps each to
 * its snake_case JSON key.
 */
using System;
using Newtonsoft.Json;

namespace BrareVan.Communication.UpdateService.Data.Json;

[Obsolete("Message will be removed; use the V3 version")]
public class ProductRegistrationMessageV2 : ProductRegistrationMessageV3
{
    [JsonProperty("install_location")]
    public string InstallLocation { get; set; }

    [JsonProperty("version")]
    public string Version { get; set; }
}
