/*
 * Contract for cancelling a file scan by its Guid, returning a bool.
 */
using System;

namespace ThreatProtectionService.Core.Interfaces.FileActivity;

public interface IFileScanCancellation
{
    public bool Cancel(Guid scanId);
}
