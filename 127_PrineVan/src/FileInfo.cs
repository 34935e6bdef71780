using System;

namespace PrineVan;

/// <summary>
/// Represents an event for when the file gets detected.
/// </summary>
public record struct FileInfo
{
    /// <summary>
    /// Unique identifier of the file.
    /// </summary>
    public Guid Uuid { get; init; }

    /// <summary>
    /// Absolute file path. May contain environment variables.
    /// </summary>
    public string FilePath { get; init; }

    /// <summary>
    /// If the file was downloaded this field maybe contain a comma delimited one or more HTTP(s) URLs of the file origin.
    /// </summary>
    public string WhereFrom { get; init; }

    /// <summary>
    /// UTC time of the detection.
    /// </summary>
    public DateTime DetectionTime { get; init; }

    /// <summary>
    /// Scan flow in which file was sent to scan.
    /// </summary>
    public ScanFlow ScanFlow { get; init; }

    /// <summary>
    /// Constructs new instance from <see cref="FileInfoPtr"/>
    /// </summary>
    /// <param name="ptr">Pointer</param>
    public FileInfo(in FileInfoPtr ptr)
    {
        // placeholder values to make the compiler happy
        FilePath = string.Empty;
        WhereFrom = string.Empty;

        var uuidString = ptr.UuidPtr.GetUtf8String(ptr.UuidSize);
        // A missing UUID gives Guid.Empty. A present but malformed one makes Guid.Parse throw
        // FormatException.
        Uuid = uuidString != null ? Guid.Parse(uuidString) : Guid.Empty;
        // A missing path or origin becomes an empty string, never null.
        FilePath = ptr.FileNamePtr.GetUtf8String(ptr.FileNameSize) ?? string.Empty;
        WhereFrom = ptr.WhereFromPtr.GetUtf8String(ptr.WhereFromSize) ?? string.Empty;
        // The native time is treated as nanoseconds since the Unix epoch. Dividing by 100 gives
        // 100 ns ticks, so 1,000,000,000 becomes 10,000,000 ticks, which is one second after the
        // epoch, in UTC.
        DetectionTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddTicks((long)(ptr.DetectionTime / 100));
        ScanFlow = ptr.ScanFlow;
    }
}
