/*
 * Value-type scan detail: error id, message id and optional text.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ScanDetailsDto
{
	public int ErrorId { get; set; }
    public int MessageId { get; set; }
    public string? Message { get; set; }
}
