using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// Individual scan result from an on-access scan being blocked by FileProtection. This model handles scan results for individual threats.
/// </summary>
public record FileProtectionScanResultItem
{
   /// <summary>
   /// Gets the name.
   /// </summary>
   [JsonPropertyName("name")]
   public string Name { get; init; } = string.Empty;

   /// <summary>
   /// Gets the scan status.
   /// </summary>
   [JsonPropertyName("scan_status")]
   public ScanStatus ScanStatus { get; init; } = ScanStatus.Unknown;
}
