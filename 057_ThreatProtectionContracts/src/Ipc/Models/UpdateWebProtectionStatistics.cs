/*
 * Field-less record struct; its type alone carries the meaning.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public record struct UpdateWebProtectionStatistics;
