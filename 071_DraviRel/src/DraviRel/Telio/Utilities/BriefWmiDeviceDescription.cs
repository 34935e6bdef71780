/*
 * Compact snapshot of one Win32_NetworkAdapter WMI object with short JSON names, filled from a
 * WmiObjWrapper by Build.
 */
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using System.Text.Json.Serialization;

namespace DraviRel.Telio.Utilities
{
    public class BriefWmiDeviceDescription
    {
        [JsonPropertyName("index")]
        public int Index { get; set; }

        [JsonPropertyName("desc")]
        public string? Description { get; set; }

        [JsonPropertyName("name")]
        public string? Name { get; set; }

        [JsonPropertyName("netId")]
        public string? NetConnectionID { get; set; }

        /// <summary>
        /// Flags are stored as 1 or 0, so the JSON carries numbers rather than true or false.
        /// </summary>
        [JsonPropertyName("enabled")]
        public int NetEnabled { get; set; }

        [JsonPropertyName("physical")]
        public int PhysicalAdapter { get; set; }

        [JsonPropertyName("installed")]
        public int Installed { get; set; }

        public static BriefWmiDeviceDescription Build(WmiObjWrapper netObj)
        {
            // Missing or unreadable properties come back from the wrapper as type defaults, so
            // Index becomes 0, the strings null and the flags 0.
            return new BriefWmiDeviceDescription
            {
                Index = (int)netObj.Uint32Key("InterfaceIndex"),
                Description = netObj.StringKey("Description"),
                Name = netObj.StringKey("Name"),
                NetConnectionID = netObj.StringKey("NetConnectionID"),
                NetEnabled = netObj.BoolKey("NetEnabled") ? 1 : 0,
                Installed = netObj.BoolKey("Installed") ? 1 : 0,
                PhysicalAdapter = netObj.BoolKey("PhysicalAdapter") ? 1 : 0,
            };
        }
    }
}
