/*
 * Async contract for blocking and unblocking local network access.
 */
using System.Threading.Tasks;

namespace LorbeRel.Service.LocalNetworking;

public interface ILocalNetworkBlocker
{
    Task Block();
    Task Unblock();
}
