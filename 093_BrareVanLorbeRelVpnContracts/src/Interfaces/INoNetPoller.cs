/*
 * Declares one awaitable operation that starts polling until connected.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface INoNetPoller
{
    Task StartPollingUntilConnected();
}
