using System.Text.Json.Serialization;

namespace PrineVan;

public enum MalwareAction : byte { None, Quarantine, Delete }

/// <summary>What the engine did with a scanned file.</summary>
public enum Action { NoAction, Cancelled, BlockedAction, QuarantinedAction, CleanedAction }

public enum EntryState { StateInProgress, StateFinished, StateFinishedWithFailure }

public enum MaliciousAction { None, CleanOnly, QuarantineOnly }

public enum FilterCondition { And, Or }

public enum QuarantinedFileState { Quarantined, Restored, Deleted }

public enum AiAgentStatus { NotInstalled, Unprotected, NeedsApproval, Protected }

public enum AiAgentVerdict { Unknown, Allow, Deny, Error }

public record ScanResult
{
    public string FileName { get; init; } = string.Empty;
    public ScanStatus Status { get; init; }
    public ScanResultDetails? Details { get; init; } = new();
    public ulong FileSize { get; init; }
    public ulong ScanDuration { get; init; }
    public string? Hash { get; init; }
    public Action? ActionTaken { get; init; }

    public record ScanResultDetails
    {
        public uint ErrorId { get; init; }
        public uint UserMessageId { get; init; }
        public string? UserMessage { get; init; }
    }
}

public record StatsDetectedAndAllowed
{
    public int Detected { get; init; }
    public int Allowed { get; init; }
}

public record RefererInfo
{
    [JsonPropertyName("referer")] public string Referer { get; init; } = string.Empty;
    [JsonPropertyName("disabled_categories")] public int[] DisabledCategories { get; init; } = [];
    [JsonPropertyName("detected_categories")] public int[] DetectedCategories { get; init; } = [];
    [JsonPropertyName("filter_state")] public int FilterState { get; init; }
    [JsonPropertyName("timestamp")] public long Timestamp { get; init; }
}

public record RefererUrlStats
{
    [JsonPropertyName("url_id")] public int UrlId { get; init; }
    [JsonPropertyName("disabled_categories")] public int[]? DisabledCategories { get; init; }
    [JsonPropertyName("detected_categories")] public int[]? DetectedCategories { get; init; }
    [JsonPropertyName("filter_state")] public int FilterState { get; init; }
    [JsonPropertyName("timestamp")] public long Timestamp { get; init; }
}

public record RefererStatsData
{
    [JsonPropertyName("referer")] public RefererInfo Referer { get; init; } = new();
    [JsonPropertyName("urls")] public Dictionary<string, RefererUrlStats> Urls { get; init; } = new();
}

public record RefererUpdateInfo
{
    [JsonPropertyName("id")] public int Id { get; init; }
    [JsonPropertyName("value")] public string? Value { get; init; }
    [JsonPropertyName("detected_count")] public int DetectedCount { get; init; }
    [JsonPropertyName("last_updated")] public long LastUpdated { get; init; }
}

public record VulnerableApp
{
    public string Name { get; init; } = string.Empty;
    public string Version { get; init; } = string.Empty;
    public string FixedVersion { get; init; } = string.Empty;
    public string Description { get; init; } = string.Empty;
    public string IconPath { get; init; } = string.Empty;
    public float Severity { get; init; }
}
