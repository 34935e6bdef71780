/*
 * One file's scan outcome: name, path, status and nested details struct.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ScanResultDto
{
    public string? FileName { get; set; }
    public string? Path { get; set; }
    public ScanStatusDto Status { get; set; }
    public ScanDetailsDto Details { get; set; }
}
