/*
 * Base command reply: a response state plus optional error text.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public class CommandResponseDto
{
    public ResponseState State { get; set; }
    public string? Error { get; set; }
}
