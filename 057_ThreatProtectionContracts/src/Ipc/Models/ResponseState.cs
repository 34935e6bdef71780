/*
 * Tells how a response ended. CommunicationError is zero, so a default value reads as a
 * communication failure.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public enum ResponseState
{
    CommunicationError = 0,
    Successful = 1,
    Unsuccessful = 2
}
