/*
 * Value-type pair of allowed and blocked counts.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct WebProtectionStatisticsDto
{
	public int AllowedCount { get; set; }
	public int BlockedCount { get; set; }
}
