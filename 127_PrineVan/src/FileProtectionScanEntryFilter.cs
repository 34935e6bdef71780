using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// Represents a filter used to fetch file protection scan entries.
/// </summary>
public record FileProtectionScanEntryFilter
{
   /// <summary>
   /// Gets or sets entries newer than this timestamp.
   /// </summary>
   [JsonConverter(typeof(DateTimeToNanosecondsConverter))]
   [JsonPropertyName("from_ns")]
   public DateTime From { get; set; } = DateTimeToNanosecondsConverter.UnixEpoch;

   /// <summary>
   /// Gets or sets entries older than this timestamp.
   /// </summary>
   [JsonConverter(typeof(DateTimeToNanosecondsConverter))]
   [JsonPropertyName("to_ns")]
   public DateTime To { get; set; } = DateTime.MaxValue;

   /// <summary>
   /// Gets or sets the file path.
   /// </summary>
   [JsonPropertyName("path")]
   public string Path { get; set; } = string.Empty;

   /// <summary>
   /// Gets or sets where the file is from.
   /// </summary>
   [JsonPropertyName("where_from")]
   public string WhereFrom { get; set; } = string.Empty;

   /// <summary>
   /// Gets or sets the scan result.
   /// </summary>
   [JsonPropertyName("scan_result")]
   public List<ScanStatus> ScanResult { get; set; } = [];

   /// <summary>
   /// Gets or sets the last operation error.
   /// </summary>
   [JsonPropertyName("last_operation_error")]
   public int? LastOperationError { get; set; }

   /// <summary>
   /// Gets or sets the current state of the entry.
   /// </summary>
   [JsonPropertyName("state")]
   public EntryState? State { get; set; }

   /// <summary>
   /// Gets or sets the action taken on result depending on its severity.
   /// </summary>
   [JsonPropertyName("malicious_action")]
   public MaliciousAction? MaliciousAction { get; set; }

   /// <summary>
   /// Gets or sets the condition.
   /// </summary>
   [JsonPropertyName("condition")]
   public FilterCondition Condition { get; set; }

   /// <summary>
   /// Gets the default filter.
   /// </summary>
   public static readonly FileProtectionScanEntryFilter All = new();
}
