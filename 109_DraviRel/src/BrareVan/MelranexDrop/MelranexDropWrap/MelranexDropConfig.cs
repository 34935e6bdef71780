/*
 * Settings with defaults for the transfer library. Only StoragePath is checked: Validate throws
 * ArgumentException naming it when it is null, empty or whitespace.
 */
using System;

namespace BrareVan.MelranexDrop.MelranexDropWrap;

public class MelranexDropConfig
{
    public int DirDepthLimit { get; set; } = 5;
    public long TransferFileLimit { get; set; } = 1000;
    public string MooseEventPath { get; set; } = "";
    public bool IsMooseProd { get; set; } = false;
    public string StoragePath { get; set; } = "";
    /// <summary>
    /// Evaluates to 1,048,576,000, and the granularity below to 104,857,600. Both products fit in
    /// int before widening to long.
    /// </summary>
    public long ChecksumEventsSizeThreshold { get; set; } = 1024 * 1024 * 1000;
    public long ChecksumEventsGranularity { get; set; } = 1024 * 1024 * 100;

    public int ConnectionRetries { get; set; } = 3;

    public int AutoRetryIntervalMs { get; set; } = 10 * 1000; // 10 seconds

    public void Validate() {
        if (string.IsNullOrWhiteSpace(this.StoragePath)) {
            throw new ArgumentException($"MelranexDrop's config {nameof(StoragePath)} field is not set", nameof(StoragePath));
        }
    }
}
