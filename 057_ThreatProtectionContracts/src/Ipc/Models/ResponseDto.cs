/*
 * Command reply adding a typed result to the base state and error.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public class ResponseDto<T> : CommandResponseDto
{
    public T Result { get; set; }
}
