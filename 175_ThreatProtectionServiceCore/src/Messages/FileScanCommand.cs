/*
 * MediatR request to scan one file, whose handler answers with a ThreatType.
 */
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Core.Messages;

using MediatR;

public class FileScanCommand : IRequest<ThreatType>
{
    /// <summary>
    /// Required init: the path and source must be set at creation and cannot change afterwards.
    /// </summary>
    public required string FilePath { get; init; }
    public required string FileSource { get; init; }
    public int ProcessId { get; set; }
    public int ZoneIdentifier { get; set; }
    public int StreamType { get; set; }
    public bool HasAds { get; set; }
}
