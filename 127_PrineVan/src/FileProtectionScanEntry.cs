using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PrineVan;

/// <summary>
/// Represents an entry describing a file that has been scanned as part of FileProtection on-access scanning.
/// </summary>
public record FileProtectionScanEntry
{
   /// <summary>
   /// Gets the id for scan entry.
   /// </summary>
   [JsonPropertyName("id")]
   public Guid Id { get; init; } = Guid.Empty;

   /// <summary>
   /// Gets the file path.
   /// </summary>
   [JsonPropertyName("path")]
   public string Path { get; init; } = string.Empty;

   /// <summary>
   /// Gets where the file is from.
   /// </summary>
   [JsonPropertyName("where_from")]
   public string WhereFrom { get; init; } = string.Empty;

   /// <summary>
   /// Gets the scan result.
   /// </summary>
   [JsonPropertyName("scan_result")]
   public ScanStatus? ScanResult { get; init; }

   /// <summary>
   /// Gets the action taken as the result of scanning.
   /// </summary>
   [JsonPropertyName("action")]
   public Action? Action { get; init; }

   /// <summary>
   /// Gets the application involved.
   /// </summary>
   [JsonPropertyName("application")]
   public string Application { get; init; } = string.Empty;

   /// <summary>
   /// Gets details about scanner error.
   /// </summary>
   [JsonPropertyName("scan_error_details")]
   public string ScanErrorDetails { get; init; } = string.Empty;

   /// <summary>
   /// Gets individual scan results (from threat collections).
   /// </summary>
   [JsonPropertyName("results")]
   public IReadOnlyList<FileProtectionScanResultItem> Results { get; init; } = [];

   /// <summary>
   /// Gets the last operation error.
   /// </summary>
   [JsonPropertyName("last_operation_error")]
   public Result? LastOperationError { get; init; }

   /// <summary>
   /// Gets the time of the last operation.
   /// </summary>
   [JsonConverter(typeof(DateTimeToNanosecondsConverter))]
   [JsonPropertyName("last_operation_at_ns")]
   public DateTime? LastOperationAt { get; init; }

   /// <summary>
   /// Gets the current state of the entry.
   /// </summary>
   [JsonPropertyName("state")]
   public EntryState State { get; init; }

   /// <summary>
   /// Gets the action taken on result depending on its severity.
   /// </summary>
   [JsonPropertyName("malicious_action")]
   public MaliciousAction? MaliciousAction { get; init; }

   /// <summary>
   /// Gets the time at which the file was detected.
   /// </summary>
   [JsonConverter(typeof(DateTimeToNanosecondsConverter))]
   [JsonPropertyName("timestamp_ns")]
   public DateTime Timestamp { get; init; } = DateTimeToNanosecondsConverter.UnixEpoch;

   /// <summary>
   /// Gets the file name.
   /// </summary>
   [JsonIgnore]
   [Obsolete("Renamed to Path.")]
   public string FileName => Path;

   /// <summary>
   /// Gets the details.
   /// </summary>
   [JsonIgnore]
   [Obsolete("Renamed to ScanErrorDetails.")]
   public string Details => ScanErrorDetails;
}
