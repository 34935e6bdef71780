/*
 * Value-type event naming a file and its kind of activity.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct FileActivityEventDto
{
    public FileActivityTypeDto FileActivityType { get; set; }
    public string? Name { get; set; }
}
