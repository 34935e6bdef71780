namespace ThreatProtection.Contracts.FileProtection;

// File protection contract types; members as the PrineVan history mapper (129) and the callback handler write them.
public enum FileAction { NoAction, Blocked, Quarantined, Cleaned, Removed, Restored, Deleted }

public enum ScanOutcome { InProgress, Completed, FileNotProcessed }

public enum ThreatType { Unknown, Malware, PossiblyMalicious }

public enum ScanStatus { Clean, Pending, NotProcessed, Error, Infected, Skipped, TimedOut, DoubleExtensionDetected }

public enum FileActivityEventType
{
    MaliciousFileDetection,
    MaliciousFileQuarantine,
    MaliciousFileDeletion,
    MaliciousFileResolutionFailed,
    ScanEndDetected,
    DeepScanNeededDetected,
    IndeterminateFileDetected,
    DoubleExtensionsFileDetected
}

public enum MalwareUserChoice { DeleteFile, Delete, Restore, UserKeptMalware, MoreInfo }

public record ScanDetails
{
    public int ErrorId { get; init; }
    public int UserMessageId { get; init; }
    public string? UserMessage { get; init; }
}

public record ScanResult
{
    public string? FileName { get; init; }
    public string? Path { get; init; }
    public ScanStatus Status { get; init; }
    public ScanDetails Details { get; init; } = new();
}

public record FileActivityDetails
{
    public Guid Id { get; init; }
    public string FilePath { get; init; } = string.Empty;
    public string FileOrigin { get; init; } = string.Empty;
    public DateTime ScanDate { get; init; }
    public ThreatType Threat { get; init; }
    public ScanOutcome Outcome { get; init; }
    public FileAction Action { get; init; }
    public ScanResult[] ScanResults { get; init; } = [];
}

public record FileProtectionDailySummary
{
    public DateTime Date { get; init; }
    public int MalwareDetected { get; init; }
}

/// <summary>A file event the service publishes to the app, and the delete-confirmation query it sends.</summary>
public record FileScanInfo
{
    public Guid Id { get; init; }
    public string FilePath { get; init; } = string.Empty;
    public DateTime ScanDate { get; init; }
    public FileActivityEventType FileActivityType { get; init; }
}

public record DeleteFileConfirmationResponse(MalwareUserChoice UserChoice);

public record FileHistoryUpdated;
