/*
 * Contract with a single asynchronous call that shuts the app down.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IStayConnectedToVpnManager
{
    Task ShutdownApp();
}
