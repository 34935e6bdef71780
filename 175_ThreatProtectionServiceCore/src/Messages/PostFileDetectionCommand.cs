/*
 * MediatR notification carrying a file path and an integer scan result.
 */
using MediatR;

namespace ThreatProtectionService.Core.Messages;

public class PostFileDetectionCommand : INotification
{
    public required string FilePath { get; init; }
    public int ScanResult { get; set; }
}
