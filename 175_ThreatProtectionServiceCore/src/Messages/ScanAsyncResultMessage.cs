/*
 * MediatR notification pairing a Guid id with an array of scan results.
 */
using System;
using MediatR;
using ThreatProtection.Contracts.FileProtection;

namespace ThreatProtectionService.Core.Messages;

public class ScanAsyncResultMessage : INotification
{
    public Guid Id { get; set; }
    /// <summary>
    /// Starts as an empty array rather than null.
    /// </summary>
    public ScanResult[] ScanResult { get; set; } = Array.Empty<ScanResult>();
}
