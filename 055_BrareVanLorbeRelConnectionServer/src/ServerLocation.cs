/*
 * Map location with an id, an optional country, and latitude and longitude kept inside their
 * degree ranges.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerLocation
    {
        private double _latitude;
        private double _longitude;

        [JsonPropertyName("latitude")]
        public double Latitude
        {
            get { return _latitude; }
            // Out-of-range input is clamped, not rejected: 95 is stored as 90 and -91 as -90.
            set { _latitude = Math.Clamp(value, -90d, 90d); }
        }

        [JsonPropertyName("longitude")]
        public double Longitude
        {
            get { return _longitude; }
            // Longitude is clamped the same way: 200 is stored as 180.
            set { _longitude = Math.Clamp(value, -180d, 180d); }
        }
        public ServerCountry? Country { get; set; }
        public int Id { get; set; }
    }
}
