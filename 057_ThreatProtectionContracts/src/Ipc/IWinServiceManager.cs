/*
 * Declares a single asynchronous Stop call that answers with a command response object.
 */
using System.Threading.Tasks;

using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.Ipc;

public interface IWinServiceManagerIpc
{
    Task<CommandResponseDto> Stop();
}
